/*
 * Immutable remote folder entry with a hidden flag, naming standard and optional icon. Unlike
 * files, folders default to all capabilities. The shorter constructor forwards to the full one and
 * takes its display name from the name's relative path.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Contracts
{
    public class RemoteFolder : RemoteFileSystemItem, IRemoteFolder
    {
        public RemoteFolder(
            FileSystemId id,
            IFileSystemId parentId,
            FileSystemName name,
            string displayName,
            DateTimeOffset createdAt,
            DateTimeOffset modifiedAt,
            bool hidden = false,
            RemoteFileCapabilities capabilities = RemoteFileCapabilities.All,
            IEnumerable<KeyValuePair<string, IFileSystemPropertyValue>> properties = null,
            IFolderNamingStandard namingStandard = null,
            IItemIconInformation folderIcon = null
        ) : base(id, parentId, name, displayName, createdAt, modifiedAt, capabilities, properties)
        {
            Hidden = hidden;
            // A null naming standard becomes FolderNamingStandard.Empty, so NamingStandard is
            // never null after construction.
            NamingStandard = namingStandard ?? FolderNamingStandard.Empty;
            // No icon default is supplied, so Icon stays null when none is passed.
            Icon = folderIcon;
        }

        /// <summary>
        /// This overload omits displayName and passes name.RelativePath in its place. Because name
        /// is dereferenced before the base null check runs, a null name fails here with
        /// NullReferenceException rather than ArgumentNullException.
        /// </summary>
        public RemoteFolder(
            FileSystemId id,
            IFileSystemId parentId,
            FileSystemName name,
            DateTimeOffset createdAt,
            DateTimeOffset modifiedAt,
            bool hidden = false,
            RemoteFileCapabilities capabilities = RemoteFileCapabilities.All,
            IEnumerable<KeyValuePair<string, IFileSystemPropertyValue>> properties = null,
            IFolderNamingStandard namingStandard = null,
            IItemIconInformation folderIcon = null
        ) : this(id, parentId, name, name.RelativePath, createdAt, modifiedAt, hidden, capabilities,
                 properties, namingStandard, folderIcon)
        {
        }

        public bool Hidden { get; }

        public IFolderNamingStandard NamingStandard { get; }
        public IItemIconInformation Icon { get; }
    }
}
