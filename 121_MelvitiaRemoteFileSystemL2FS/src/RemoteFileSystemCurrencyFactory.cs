using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.HttpClient.CommonWorkspace.Responses.Entities;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.IO;

namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>
    /// Builds remote file and folder items from sync items, with names adjusted by the per-system
    /// settings and properties taken from the properties creator.
    /// </summary>
    internal sealed class RemoteFileSystemCurrencyFactory : IRemoteFileSystemCurrencyFactory
    {
        private readonly IPropertiesCreator _propertiesCreator;
        private readonly IRemoteFileSystemSettings _settings;

        public RemoteFileSystemCurrencyFactory(IPropertiesCreator propertiesCreator, IRemoteFileSystemSettings settings)
        {
            _propertiesCreator = propertiesCreator ?? throw new ArgumentNullException(nameof(propertiesCreator));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        /// <exception cref="Exception">Raise this when we cannot guarantee the Version and Storage is not null or empty.</exception>
        /// <exception cref="ArgumentException">We thrown an ArgumentException is we cannot guarantee if the File Id is null or empty.</exception>
        public IRemoteFile CreateRemoteFile(FileSyncItem item, IFileSystemId parentId, ProjectId projectId)
        {
            // The name may gain an extension based on the mime type, and that adjusted name also
            // goes into the file id.
            var name = GetNameBasedOnMimeType(item);
            return GenerateRemoteFile(item, parentId, projectId, name);
        }

        /// <exception cref="Exception">Raise this when we cannot guarantee the Version and Storage is not null or empty.</exception>
        /// <exception cref="ArgumentException">We thrown an ArgumentException is we cannot guarantee if the File Id is null or empty.</exception>
        public IRemoteFile CreateRemoteFile(FileSyncItem item, FileSystemId fileId, IFileSystemId parentId)
        {
            var name = GetNameBasedOnMimeType(item);
            return GenerateRemoteFile(item, fileId, parentId, name);
        }

        /// <exception cref="Exception">Raise this when we cannot guarantee the Version and Storage is not null or empty.</exception>
        /// <exception cref="ArgumentException">We thrown an ArgumentException is we cannot guarantee if the File Id is null or empty.</exception>
        public IRemoteFile CreateRemoteFile(FileSyncItem item, FileSystemId fileId, IFileSystemId parentId, string newName)
        {
            // The caller-supplied name is used as given, with no mime-type adjustment.
            return GenerateRemoteFile(item, fileId, parentId, newName);
        }

        public IRemoteFolder CreateRemoteFolder(IProjectAttributes projectAttributes, IFileSystemId parentId)
        {
            return projectAttributes.ToFolder(parentId);
        }

        public IRemoteFolder CreateRemoteFolder(FolderSyncItem folderSyncItem, ProjectId projectId)
        {
            var folderId = L2FSMetaData.CreateFolderId(projectId, folderSyncItem.Id);
            // The parent id is built from the same project and the item's parent folder id, so
            // parent and child ids share one format.
            var parentId = L2FSMetaData.CreateFolderId(projectId, folderSyncItem.ParentFolderId);
            return CreateRemoteFolder(folderSyncItem, folderId, parentId);
        }

        public IRemoteFolder CreateRemoteFolder(FolderSyncItem folderSyncItem, FileSystemId folderId, IFileSystemId parentId)
        {
            return CreateRemoteFolder(folderSyncItem, folderId, parentId, folderSyncItem.Name);
        }

        public IRemoteFolder CreateRemoteFolder(FolderSyncItem folderSyncItem, FileSystemId folderId, IFileSystemId parentId, string customName)
        {
            var fileSystemName = new FileSystemName(customName);
            var properties = _propertiesCreator.CreateFolderProperties(folderSyncItem);
            return new RemoteFolder(
                folderId,
                parentId,
                fileSystemName,
                folderSyncItem.CreatedDate,
                folderSyncItem.LastModifiedDate,
                false,
                RemoteFileCapabilities.Expand | RemoteFileCapabilities.Move | RemoteFileCapabilities.Rename | RemoteFileCapabilities.Delete,
                properties);
        }

        /// <summary>
        /// When the mime type is null the raw name is returned unchanged, which may itself be null.
        /// </summary>
        private string GetNameBasedOnMimeType(FileSyncItem item)
        {
            // By default, we will use the name.
            var name = item.Name;
            if (item.MimeType != null)
            {
                // If the MimeType is null, the item is MARKED FOR DELETE and we shouldn't need the name since we will only be inspecting Ids.
                name = _settings.GenerateNewNameBasedOnMimeType(item.Name, item.MimeType, item.IsCompositeDesign);
            }

            return name;
        }

        /// <exception cref="Exception">Raised by GetNonNullOrThrow under multiple circumstances.</exception>
        /// <exception cref="ArgumentException">Raised by L2FSMetaData.CreateFileId.</exception>
        RemoteFile GenerateRemoteFile(FileSyncItem item, IFileSystemId parentId, ProjectId projectId, string newName)
        {
            // Version and storage must both be present because the file id embeds the version id,
            // storage id and storage type; a missing one throws here.
            var version = ExceptionUtils.GetNonNullOrThrow(item.Components.Version, nameof(item.Components.Version), nameof(GenerateRemoteFile));
            var storage = ExceptionUtils.GetNonNullOrThrow(item.Components.Storage, nameof(item.Components.Storage), nameof(GenerateRemoteFile));
            var storageId = ExceptionUtils.GetNonNullOrThrow(storage.Id, nameof(item.Components.Storage), nameof(GenerateRemoteFile));
            // The id also embeds the parent's unique id and the name, so moving or renaming the
            // item produces a different id.
            var fileId = L2FSMetaData.CreateFileId(projectId, item.Id, version.Id, storageId, storage.StorageType, parentId.UniqueId.Value, newName);
            return GenerateRemoteFile(item, fileId, parentId, newName);
        }

        /// <exception cref="Exception">Raised by GetNonNullOrThrow under multiple circumstances.</exception>
        RemoteFile GenerateRemoteFile(FileSyncItem item, FileSystemId fileId, IFileSystemId parentId, string newName)
        {
            // The version is read again because this overload is also reached directly with a
            // ready-made file id.
            var version = ExceptionUtils.GetNonNullOrThrow(item.Components.Version, nameof(item.Components.Version), nameof(GenerateRemoteFile));
            // Locking is reported as unsupported for every file built here.
            IFileLockInformation lockInformation = FileLockInformation.UnsupportedLockInformation;
            var properties = _propertiesCreator.CreateFileProperties(item);
            return new RemoteFile(
                fileId,
                parentId,
                new FileSystemName(newName),
                item.Size,
                version.Number,
                lockInformation,
                item.CreatedDate,
                item.LastModifiedDate,
                false,
                RemoteFileCapabilities.Move | RemoteFileCapabilities.Rename | RemoteFileCapabilities.Delete,
                properties,
                null);
        }
    }
}
