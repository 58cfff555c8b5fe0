/*
 * Fetches one file's metadata from the L2FS service and turns it into a SingleFileResponse.
 * ExecuteAsync delegates the service call to GetRawFileImplementationAsync. It then resolves the
 * project for the id through the project info cache and works out the parent folder id. For an
 * IsCwSubscription project whose file sits directly under the project root, the subscription id
 * replaces the real parent. When the service returns no item, the caller gets null instead of a
 * response.
 */
using System.Threading;
using System.Threading.Tasks;
using Autodesk.HttpClient.L2FS;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal class GetFileImplementation : IGetFileImplementation
    {
        private IProjectInfoCacheReader _projectInfoCache;
        private IL2FSClient _l2fsClient;
        private IRemoteFileSystemCurrencyFactory _factory;

        public GetFileImplementation(IProjectInfoCacheReader projectInfoCache, IL2FSClient l2fsClient, IRemoteFileSystemCurrencyFactory factory)
        {
            _projectInfoCache = projectInfoCache;
            _l2fsClient = l2fsClient;
            _factory = factory;
        }

        public async Task<SingleFileResponse> ExecuteAsync(
            FileSystemId fileId,
            IRequestIdBuilder requestIdBuilder,
            CancellationToken cancellationToken)
        {
            SyncItem fileSyncItem = await GetRawFileImplementationAsync(
                    _projectInfoCache,
                    _l2fsClient,
                    requestIdBuilder,
                    fileId,
                    cancellationToken);

            // A null item means the service found nothing for this id, and the method returns null
            // rather than throwing.
            if (fileSyncItem == null)
            {
                return null;
            }

            // The cast assumes the id names a file; a folder item here would throw
            // InvalidCastException.
            var fileSyncItemR = (FileSyncItem)fileSyncItem;

            // If this is a cw sub file then we want to append the subscription ref guid to the folder id of the parent folder
            // But only if the file is at the top level of the subscription. Otherwise, the path is all wrong.
            IProjectInfo projectInfo = _projectInfoCache.Get(fileId);
            // Example: with IsCwSubscription true and ParentFolderId "ROOT1" matching
            // ProjectRootFolder "root1" (case is ignored), folderGuid becomes
            // SubscriptionUniqueId; a file in any deeper folder keeps its own ParentFolderId.
            string folderGuid = projectInfo.IsCwSubscription && fileSyncItemR.ParentFolderId.Equals(projectInfo.ProjectRootFolder, System.StringComparison.OrdinalIgnoreCase)
                ? projectInfo.SubscriptionUniqueId
                : fileSyncItem.ParentFolderId;

            var folderId = L2FSMetaData.CreateFolderId(projectInfo.ProjectId, folderGuid);

            return new SingleFileResponse(_factory.CreateRemoteFile(fileSyncItemR, fileId, folderId));
        }

        /// <summary>
        /// Static, taking every dependency as an argument, so it needs no instance. It sets the
        /// builder's service name to the client's AnalyticsId, builds the request id, and retrieves
        /// the item by the id's UniqueId within the project context.
        /// </summary>
        internal static async Task<SyncItem> GetRawFileImplementationAsync(
            IProjectInfoCacheReader projectInfoCache,
            IL2FSClient l2fsClient,
            IRequestIdBuilder requestIdBuilder,
            FileSystemId fileId,
            CancellationToken cancellationToken)
        {
            IProjectInfo projectInfo = projectInfoCache.Get(fileId);
            requestIdBuilder.SetServiceName(l2fsClient.AnalyticsId);
            string requestId = requestIdBuilder.Build();

            SyncItem fileSyncItem = await l2fsClient
                .RetrieveSingleItemByIdAsync(projectInfo.ToContext(), fileId.UniqueId.Value, requestId, cancellationToken)
                .ConfigureAwait(false);
            return fileSyncItem;
        }
    }
}
