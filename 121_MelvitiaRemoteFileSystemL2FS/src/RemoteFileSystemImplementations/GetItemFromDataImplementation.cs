/*
 * Resolves an item described by an external JSON payload into the FileSystemId of a remote file.
 * ExecuteAsync parses the JSON and takes the file object's Urn as the item id. It finds the owning
 * project through GetProjectInfoAsync, fetches the item from L2FS, builds a remote file and
 * returns only its Id. The project comes from the cache by root folder urn when the payload
 * carries ProjectSourceId. Otherwise it comes from a service call that maps the item id to a file
 * system id. Each lookup that finds nothing ends in null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.HttpClient.L2FS;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Autodesk.HttpClient.L2FS.Responses;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using Autodesk.HttpClient.L2FS.Requests;
using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal sealed class GetItemFromDataImplementation : IGetItemFromDataImplementation
    {
        private readonly IProjectInfoCacheReader projectInfoCacheReader;
        private readonly IL2FSClient l2fsClient;
        private readonly IRemoteFileSystemCurrencyFactory rfsFactory;
        private readonly ILogger logger;

        public GetItemFromDataImplementation( 
            IProjectInfoCacheReader projectInfoCacheReader,
            IL2FSClient l2fsClient, 
            IRemoteFileSystemCurrencyFactory rfsFactory, 
            ILogger logger)
        {
            // Null dependencies are rejected here, so the fields can be used without further
            // checks.
            this.projectInfoCacheReader = projectInfoCacheReader ?? throw new ArgumentNullException(nameof(projectInfoCacheReader));
            this.l2fsClient = l2fsClient ?? throw new ArgumentNullException(nameof(l2fsClient));
            this.rfsFactory = rfsFactory ?? throw new ArgumentNullException(nameof(rfsFactory));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public async Task<FileSystemId> ExecuteAsync(string data, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            ExternalData externalData = TryDeserializeObject(data);

            // The null-conditional chain covers a failed parse, a payload without FileObject and
            // one without Urn in a single test, and logs the raw data for each.
            if (externalData?.FileObject?.Urn == null)
            {
                logger.Log(LogType.Error, "JSON data should be valid: {data}", data);
                return null;
            }

            var fileObject = externalData.FileObject;
            var versionId = fileObject.Urn;

            // One request id is built here and reused for the possible file-system lookup and the
            // item retrieval.
            requestIdBuilder.SetServiceName(l2fsClient.AnalyticsId);
            var requestId = requestIdBuilder.Build();

            IProjectInfo projectInfo = await GetProjectInfoAsync(fileObject, versionId, requestId, cancellationToken).ConfigureAwait(false);
            if (projectInfo == null)
            {
                return null;
            }

            // The Urn is passed as the item id to the same single-item lookup used for files
            // addressed by id.
            SyncItem fileSyncItem = await l2fsClient
                .RetrieveSingleItemByIdAsync(projectInfo.ToContext(), versionId, requestId, cancellationToken)
                .ConfigureAwait(false);

            if (fileSyncItem == null)
            {
                return null;
            }

            var fileSyncItemR = (FileSyncItem)fileSyncItem;
            // When the project IsCwSubscription and the parent is the project root (compared
            // ignoring case), the subscription id stands in for the parent; otherwise the item's
            // own ParentFolderId is used.
            string folderGuid = projectInfo.IsCwSubscription && fileSyncItemR.ParentFolderId.Equals(projectInfo.ProjectRootFolder, StringComparison.OrdinalIgnoreCase)
                ? projectInfo.SubscriptionUniqueId
                : fileSyncItem.ParentFolderId;

            var folderId = L2FSMetaData.CreateFolderId(projectInfo.ProjectId, folderGuid);

            // Only the Id of the built remote file is returned; the rest of the object is
            // discarded.
            return rfsFactory.CreateRemoteFile(fileSyncItemR, folderId, projectInfo.ProjectId).Id;
        }

        private async Task<IProjectInfo> GetProjectInfoAsync(
            FileObject fileObject,
            string versionId,
            string requestId,
            CancellationToken cancellationToken)
        {
            // With a ProjectSourceId the project is found without a network call. The cache answer
            // is final even when null, so the service fallback below is not tried.
            if (fileObject.ProjectSourceId != null)
            {
                // If the data includes a ProjectSourceId we can use it to get the ProjectInfo
                IProjectInfo projectInfo = this.projectInfoCacheReader.FindByRootFolderUrn(fileObject.ProjectSourceId);
                if (projectInfo == null)
                {
                    logger.Log(LogType.Warning, "Project or file system not found for {versionId}.", versionId);
                }
                return projectInfo;
            }

            // Otherwise make a request to get the FileSystemId from the item id
            var request = new GetFileSystemAndCollectionIdRequest(versionId, requestId);
            // Fallback: ask L2FS which file system holds the item, then look that file system up
            // in the cache.
            GetFileSystemAndCollectionIdResponse response = await l2fsClient.GetFileSystemAndCollectionIdAsync(request, cancellationToken).ConfigureAwait(false);
            return this.projectInfoCacheReader.GetByFileSystemId(response.FilesystemId);
        }

        /// <summary>
        /// JSON errors, including malformed text, are logged and yield null.
        /// </summary>
        private ExternalData TryDeserializeObject(string data)
        {
            try
            {
                // Only JsonException is caught; any other exception from deserialization reaches
                // the caller.
                return JsonConvert.DeserializeObject<ExternalData>(data);
            }
            catch (JsonException)
            {
                logger.Log(LogType.Error, "Failed to deserialize JSON data: {data}", data);
                return null;
            }
        }
    }
}
