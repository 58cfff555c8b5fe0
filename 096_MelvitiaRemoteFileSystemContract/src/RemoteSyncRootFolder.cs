/*
 * Remote folder used as a sync root. It always passes RemoteFileCapabilities.None to the base, and
 * it leaves hidden, naming standard and icon at their defaults, so it is visible, has the Empty
 * naming standard and has no icon.
 */
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Contracts
{
    public class RemoteSyncRootFolder : RemoteFolder
    {
        public RemoteSyncRootFolder(
            FileSystemId id,
            IFileSystemId parentId,
            FileSystemName name,
            string displayName,
            System.DateTimeOffset createdAt,
            System.DateTimeOffset modifiedAt,
            Dictionary<string, IFileSystemPropertyValue> properties = null
        ) : base(id, parentId, name, displayName, createdAt, modifiedAt, properties: properties,
                 capabilities: RemoteFileCapabilities.None)
        {
        }
    }
}
