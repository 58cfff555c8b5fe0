/*
 * Creates and reads the JSON metadata strings attached to the file system ids of remote items.
 * Each Create*MetaData method serializes a typed payload, wraps it in a MetaData envelope with the
 * matching format, and serializes again, so the result is JSON that holds a JSON string. The
 * Create*Id methods pair such a string with the sync object id of the item. The Deserialize
 * methods reverse these steps and check the format tag before parsing. The project, folder and
 * file payloads implement IItemMetaData, which lets ExtractProjectId read their project id in the
 * same way.
 */
using System;
using System.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Newtonsoft.Json;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Autodesk.Common.Exceptions;

namespace Melvitia.RemoteFileSystem.L2FS
{
    internal static class L2FSMetaData
    {
        #region CreateMetaData
        /// <summary>
        /// Root metadata has no fields, so its inner payload is an empty JSON object.
        /// </summary>
        internal static string CreateRootMetaData()
        {
            var data = JsonConvert.SerializeObject(new RootMetaData());
            var metaData = new MetaData(MetaDataFormat.Root, data);
            return metaData.Serialize();
        }

        internal static string CreateHubMetaData(string hubWebUrl)
        {
            var data = JsonConvert.SerializeObject(new HubMetaData(hubWebUrl));
            var metaData = new MetaData(MetaDataFormat.Hub, data);
            return metaData.Serialize();
        }

        /// <summary>
        /// rootFolderUrn defaults to empty, and DeserializeProjectData treats an empty value as
        /// missing and falls back to the root folder supplied by its caller.
        /// </summary>
        internal static string CreateProjectMetaData(string hubId, ProjectId projectId, string projectWebUrl, string collectionId, string fileSystemId, string rootFolderUrn = "")
        {
            var data = JsonConvert.SerializeObject(new ProjectMetaData(hubId, projectId.Value, projectWebUrl, collectionId, fileSystemId, rootFolderUrn));
            var metaData = new MetaData(MetaDataFormat.Project, data);
            return metaData.Serialize();
        }

        internal static string CreateFolderMetaData(ProjectId projectId)
        {
            var data = JsonConvert.SerializeObject(new FolderMetaData(projectId.Value));
            var metaData = new MetaData(MetaDataFormat.Folder, data);
            return metaData.Serialize();
        }

        internal static string CreateFileMetaData(ProjectId projectId, string versionId, string storageUrn, StorageSystem storageType, string parentFolderId, string name)
        {
            var data = JsonConvert.SerializeObject(new FileMetaData(projectId.Value, versionId, storageUrn, storageType, parentFolderId, name));
            var metaData = new MetaData(MetaDataFormat.File, data);
            return metaData.Serialize();
        }
        #endregion

        #region File System Id
        /// <summary>
        /// The unique id of the hub becomes the sync object id, and its web url is carried in the
        /// metadata.
        /// </summary>
        internal static FileSystemId CreateHubId(string hubUniqueId, string hubWebUrl)
        {
            var metaData = CreateHubMetaData(hubWebUrl);
            return new FileSystemId(new SyncObjectId(hubUniqueId), metaData);
        }

        /// <summary>
        /// Reads the collection and file system ids from the path segments that follow the
        /// "collections" and "filesystems" markers, ignoring case. For example, the path
        /// /api/collections/c1/filesystems/f2 splits into "", "api", "collections", "c1",
        /// "filesystems", "f2", which gives collection c1 and file system f2.
        /// </summary>
        internal static FileSystemId CreateProjectId(string hubId, ProjectId projectId, string projectWebUrl, string rootFolderUrn, string projectL2FSUrl)
        {
            // A relative or malformed url makes new Uri throw before any segment is checked.
            var l2fsUri = new Uri(projectL2FSUrl);

            // project url has to be of the form
            // base/{...}/collections/{collectionId}/filesystems/{fileSystemId}
            var l2fsSegments = l2fsUri.LocalPath.Split('/');
            var collectionIndex = l2fsSegments.FindIndex(x => x.Equals("collections", StringComparison.OrdinalIgnoreCase));
            var fileSystemIndex = l2fsSegments.FindIndex(x => x.Equals("filesystems", StringComparison.OrdinalIgnoreCase));

            // Both markers must be present and must be followed by at least one more segment, so a
            // url ending in /filesystems throws ArgumentException. A trailing slash after a marker
            // leaves an empty segment, which passes this check as an empty id.
            if (collectionIndex == -1 || (collectionIndex + 1) >= l2fsSegments.Length ||
                fileSystemIndex == -1 || (fileSystemIndex + 1) >= l2fsSegments.Length)
            {
                throw new ArgumentException("Invalid project L2FS url", nameof(projectL2FSUrl));
            }

            return CreateProjectId(hubId, projectId, projectWebUrl, rootFolderUrn, l2fsSegments[collectionIndex + 1], l2fsSegments[fileSystemIndex + 1]);
        }

        internal static FileSystemId CreateProjectId(
            string hubId,
            ProjectId projectId,
            string projectWebUrl,
            string rootFolderUrn,
            string collectionId,
            string fileSystemId)
        {
            var metaData = CreateProjectMetaData(hubId, projectId, projectWebUrl, collectionId, fileSystemId, rootFolderUrn);
            // The root folder urn, not the project id, becomes the sync object id, and the project
            // id is carried only in the metadata.
            return new FileSystemId(new SyncObjectId(rootFolderUrn), metaData);
        }

        internal static FileSystemId CreateFolderId(ProjectId projectId, string folderId)
        {
            var metaData = CreateFolderMetaData(projectId);
            return new FileSystemId(new SyncObjectId(folderId), metaData);
        }

        internal static FileSystemId CreateFileId(ProjectId projectId, string fileId, string versionId, string storageUrn, StorageSystem storageType, string parentFolderId, string name)
        {
            // Only versionId is checked for null, and the remaining arguments go into the metadata
            // as they are given.
            if (versionId == null)
            {
                throw new ArgumentNullException(nameof(versionId));
            }

            var metaData = CreateFileMetaData(projectId, versionId, storageUrn, storageType, parentFolderId, name);
            return new FileSystemId(new SyncObjectId(fileId), metaData);
        }

        #endregion

        #region Deserialize

        /// <summary>
        /// Each Deserialize method requires non-blank data and a matching format before it parses,
        /// so passing a folder envelope here fails the format check instead of being parsed into
        /// the wrong shape.
        /// </summary>
        public static HubMetaData DeserializeHubData(this IMetaData metaData)
        {
            var data = metaData.Data;
            Check.IsNotNullOrWhitespace(data, nameof(data));
            Check.IsEqual(MetaDataFormat.Hub, metaData.Format, nameof(metaData));
            return JsonConvert.DeserializeObject<HubMetaData>(data).GetNonNullOrThrow("result");
        }

        /// <summary>
        /// Hub and root metadata carry no project id, so those formats throw here; the other three
        /// formats parse their payload and read the shared IItemMetaData.ProjectId.
        /// </summary>
        public static ProjectId ExtractProjectId(this IMetaData metaData)
        {
            IItemMetaData itemMetaData;
            switch (metaData.Format)
            {
                case MetaDataFormat.File:
                    itemMetaData = DeserializeFileData(metaData);
                    break;
                case MetaDataFormat.Folder:
                    itemMetaData = DeserializeFolderData(metaData);
                    break;
                case MetaDataFormat.Project:
                    itemMetaData = DeserializeProjectMetaData(metaData);
                    break;
                default:
                    throw new InvalidOperationException($"Cannot extract ProjectId from {metaData.Format} metadata");
            }

            return new ProjectId(itemMetaData.ProjectId);
        }

        /// <summary>
        /// A non-empty stored RootFolderUrn takes precedence, and the caller's root folder is still
        /// passed as the subscription id. For example, a stored "urn:a" with a caller value of
        /// "urn:b" gives the root "urn:a" and the subscription "urn:b", so IsCwSubscription is
        /// true. When nothing is stored, both values are "urn:b" and IsCwSubscription is false.
        /// </summary>
        public static IProjectInfo DeserializeProjectData(this IMetaData metaData, string projectRootFolder)
        {
            var projectMetaData = DeserializeProjectMetaData(metaData);
            return new ProjectInfo(
                string.IsNullOrEmpty(projectMetaData.RootFolderUrn) ? projectRootFolder : projectMetaData.RootFolderUrn,
                projectMetaData,
                projectRootFolder);
        }

        internal static ProjectMetaData DeserializeProjectMetaData(this IMetaData metaData)
        {
            var data = metaData.Data;
            Check.IsNotNullOrWhitespace(data, nameof(data));
            Check.IsEqual(MetaDataFormat.Project, metaData.Format, nameof(metaData));
            return JsonConvert.DeserializeObject<ProjectMetaData>(data).GetNonNullOrThrow("result");
        }

        public static FileMetaData DeserializeFileData(this IMetaData metaData)
        {
            var data = metaData.Data;
            Check.IsNotNullOrWhitespace(data, nameof(data));
            Check.IsEqual(MetaDataFormat.File, metaData.Format, nameof(metaData));
            return JsonConvert.DeserializeObject<FileMetaData>(data).GetNonNullOrThrow("result");
        }

        public static FolderMetaData DeserializeFolderData(this IMetaData metaData)
        {
            var data = metaData.Data;
            Check.IsNotNullOrWhitespace(data, nameof(data));
            Check.IsEqual(MetaDataFormat.Folder, metaData.Format, nameof(metaData));
            return JsonConvert.DeserializeObject<FolderMetaData>(data).GetNonNullOrThrow("result");
        }
        #endregion
    }


    /// <summary>
    /// Serializes as an empty object, and the parameterless JsonConstructor lets it be read back.
    /// </summary>
    internal sealed class RootMetaData
    {
        [JsonConstructor]
        public RootMetaData()
        {
        }
    }

    internal sealed class HubMetaData
    {
        [JsonConstructor]
        public HubMetaData(string hubWebUrl)
        {
            HubWebUrl = hubWebUrl;
        }

        public string HubWebUrl { get; }
    }

    /// <summary>
    /// Property names become the JSON field names, and when reading, the JsonConstructor parameters
    /// are matched to them by name, so renaming either side stops existing strings from mapping.
    /// </summary>
    internal sealed class ProjectMetaData : IItemMetaData
    {
        [JsonConstructor]
        public ProjectMetaData(string hubId, string projectId, string projectWebUrl, string collectionId, string fileSystemId, string rootFolderUrn = "")
        {
            HubId = hubId;
            ProjectId = projectId;
            ProjectWebUrl = projectWebUrl;
            CollectionId = collectionId;
            FileSystemId = fileSystemId;
            RootFolderUrn = rootFolderUrn;
        }

        public string HubId { get; }

        public string ProjectId { get; }

        public string ProjectWebUrl { get; }

        public string CollectionId { get; }

        public string FileSystemId { get; }

        public string RootFolderUrn { get; }
    }

    internal sealed class FolderMetaData : IFolderMetaData, IItemMetaData
    {
        [JsonConstructor]
        public FolderMetaData(string projectId)
        {
            ProjectId = projectId;
        }

        public string ProjectId { get; }
    }

    internal sealed class FileMetaData : IFileMetaData, IItemMetaData
    {
        [JsonConstructor]
        public FileMetaData(string projectId, string versionId, string storageUrn, StorageSystem storageType, string parentFolderId, string name)
        {
            ProjectId = projectId;
            VersionId = versionId;
            StorageUrn = storageUrn;
            StorageType = storageType;
            ParentFolderId = parentFolderId;
            Name = name;
        }

        public string ProjectId { get; }

        public string VersionId { get; }

        public string StorageUrn { get; }

        public StorageSystem StorageType { get; }

        public string ParentFolderId { get; }

        public string Name { get; }
    }
}
