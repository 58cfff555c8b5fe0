using System.Collections.Generic;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>Gives the drive's custom properties of an L2FS file or folder.</summary>
    public interface IPropertiesCreator
    {
        IEnumerable<KeyValuePair<string, IFileSystemPropertyValue>> CreateFileProperties(FileSyncItem item);

        IEnumerable<KeyValuePair<string, IFileSystemPropertyValue>> CreateFolderProperties(FolderSyncItem item);
    }
}
