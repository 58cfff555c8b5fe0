/*
 * Turns a remote folder or file into placeholder metadata: the item type picks a directory or file
 * entry, then identity and timestamps are filled in. Creation time comes from the item's creation
 * date, while write, access and change times all use its modification date.
 */
using Autodesk.Common.IO;
using CloudFileApi;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    internal sealed class PlaceholderMetadataFactory : IPlaceholderMetadataFactory
    {
        public IPlaceholderMetadata CreatePlaceholderMetadata(IRemoteFileSystemItem item)
        {
            PlaceholderMetadata placeholder = Create(item);

            placeholder.Identity = new PlaceholderIdentity(item.Id);
            placeholder.CreationTime = item.CreatedAt;
            placeholder.LastWriteTime = item.ModifiedAt;
            placeholder.LastAccessTime = item.ModifiedAt;
            placeholder.ChangeTime = item.ModifiedAt;

            return placeholder;
        }

        private PlaceholderMetadata Create(IRemoteFileSystemItem item)
        {
            switch (item)
            {
                case IRemoteFolder remoteFolder:
                    return new PlaceholderMetadata.Directory((string)(RelativePath)remoteFolder.Name);

                case IRemoteFile remoteFile:
                    // Files locked by another user become read-only placeholders; files that are
                    // unlocked or locked by the current user stay writable.
                    return new PlaceholderMetadata.File((string)(RelativePath)remoteFile.Name)
                    {
                        Length = remoteFile.FileSize,
                        ReadOnly = remoteFile.LockInformation.LockStatus == FileLockStatus.LockedByOtherUser,
                    };

                default:
                    // Only folders and files are mapped, and any other item type is rejected.
                    throw new InvalidOperationException("Unexpected IRemoteFileSystemItem type");
            }
        }
    }
}
