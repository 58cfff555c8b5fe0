/*
 * Builds in-memory remote items for the sync layer: referenced item results copied from a
 * referenced file, and folders made from plain paths with empty metadata. A folder whose parent is
 * the root path gets the hub icon from settings, and every other folder gets the project icon.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS
{
    public sealed class L2FSRemoteFileSystemFactory : IRemoteFileSystemFactory
    {
        private readonly IRemoteFileSystemSettings settings;

        public L2FSRemoteFileSystemFactory(IRemoteFileSystemSettings settings)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public IReferencedItemInfoResult CreateReferencedItemInfoResult(
            IReferencedRemoteFile referencedRemoteFile,
            RelativePath parentRelativePath,
            RelativePath relativePath,
            IFileSystemObjectInformation itemInfo)
        {
            return new ReferencedItemInfoResult(itemInfo, referencedRemoteFile.ReferenceId, referencedRemoteFile.NeedsFixing);
        }

        public IRemoteFolder CreateRemoteFolder(string rootFolderPath, string parentFolderPath, string folderPath, string folderName)
        {
            // The comparison ignores case, so a parent path of "/Root" matches a root path of
            // "/root" and picks the hub icon.
            var folderIcon = parentFolderPath.Equals(rootFolderPath, StringComparison.OrdinalIgnoreCase)
                ? settings.HubIconPath
                : settings.ProjectIconPath;

            // One local timestamp is read once and used for both time arguments, so the two values
            // are identical.
            var changeTimestamp = DateTimeOffset.Now;

            // Both ids carry empty metadata, and the folder allows download, replace and rename,
            // with no properties and no naming standard.
            return new RemoteFolder(
                new FileSystemId(new SyncObjectId(parentFolderPath), string.Empty),
                new FileSystemId(new SyncObjectId(folderPath), string.Empty),
                new FileSystemName(folderName),
                changeTimestamp,
                changeTimestamp,
                hidden: false,
                RemoteFileCapabilities.CanDownload | RemoteFileCapabilities.CanReplace | RemoteFileCapabilities.CanRename,
                properties: (IEnumerable<KeyValuePair<string, IFileSystemPropertyValue>>)null,
                namingStandard: (IFolderNamingStandard)null,
                folderIcon: new ItemIconInformation(folderIcon));
        }
    }
}
