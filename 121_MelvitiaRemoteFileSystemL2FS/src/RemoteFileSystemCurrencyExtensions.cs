using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Autodesk.HttpClient.CommonWorkspace.Responses.Entities;
using Autodesk.HttpClient.L2FS.Requests;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.IO;

namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>
    /// Maps service entities (hubs, projects, file items) onto remote file tree items and holds the
    /// filters used before listing or downloading.
    /// </summary>
    internal static class RemoteFileSystemCurrencyExtensions
    {
        /// <exception cref="ArgumentException">We raise this when there is an invalid name for the file.</exception>
        /// <exception cref="Exception">We cannot guarantee the storage is not null.</exception>
        public static RemoteFolder ToFolder(this HubAttributes data, FileSystemId parentId)
        {
            // The display name is stripped of characters that are invalid in file names so it can
            // serve as a local folder name, while the untouched hub name is kept separately; a
            // null name becomes empty.
            var displayName = Autodesk.Common.IO.File.RemoveInvalidFileNameCharacters(data.HubName) ?? "";
            var name = data.HubName ?? "";
            var backendUrl = data.HubUrl?.ToString() ?? string.Empty;
            // The service gives no hub dates here, so both timestamps are set to the current time
            // and change on every conversion.
            return new RemoteFolder(
                L2FSMetaData.CreateHubId(data.Id, backendUrl),
                parentId,
                new FileSystemName(displayName),
                name,
                DateTimeOffset.UtcNow,
                DateTimeOffset.UtcNow,
                false,
                RemoteFileCapabilities.Expand | RemoteFileCapabilities.Move | RemoteFileCapabilities.Rename | RemoteFileCapabilities.Delete);
        }

        /// <exception cref="ArgumentException">We raise this when there is an invalid name for the file.</exception>
        /// <exception cref="Exception">We cannot guarantee the storage is not null.</exception>
        public static RemoteFolder ToFolder(this IProjectAttributes data, IFileSystemId parentId)
        {
            var displayName = Autodesk.Common.IO.File.RemoveInvalidFileNameCharacters(data.ProjectName) ?? "";
            var name = data.ProjectName ?? "";
            // A project without a source id cannot form a project id, so conversion throws rather
            // than build a folder with an incomplete id.
            var sourceId = ExceptionUtils.GetNonNullOrThrow(data.SourceId, nameof(data.SourceId), nameof(ToFolder));
            var backendUrl = data.Url?.ToString() ?? string.Empty;
            // Projects become sync roots rather than plain folders, so each project is
            // synchronised as its own tree.
            return new RemoteSyncRootFolder(
                L2FSMetaData.CreateProjectId(data.HubUrn, new ProjectId(data.Id), backendUrl, sourceId, data.GetL2FSUrlReference()),
                parentId,
                new FileSystemName(displayName),
                name,
                data.CreationDate,
                DateTimeOffset.UtcNow);
        }

        public static bool IsFileNameValid(this FileSyncItem item)
        {
            var name = item.Name;
            var isNameNotEmpty = !string.IsNullOrWhiteSpace(name);
            // A null name yields a null comparison, which is not less than zero, so the result is
            // false rather than an exception.
            var isNameValid = name?.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
            return isNameNotEmpty && isNameValid;
        }

        public static bool IsStorageValid(this FileSyncItem item)
        {
            // we filter only on OSS (in Reality actually only on obsPvt) as there is no benefit in calling
            // OSS to download an item from e.g. Portfolio, BIM360 or any of the Fusion storage systems
            var storage = item.Components?.Storage;
            // Only items with a storage id are accepted, and OSS-backed items are excluded by this
            // check.
            return storage != null &&
                   !string.IsNullOrEmpty(storage.Id) &&
                   storage.StorageType != StorageSystem.OSS;
        }

        public static L2FSContext ToContext(this IProjectInfo projectInfo) => new L2FSContext(
            projectInfo.CollectionId,
            projectInfo.FileSystemId);
    }
}
