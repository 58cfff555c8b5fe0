/*
 * Fetches one folder's metadata from the L2FS service and wraps it in a SingleFolderResponse, in
 * the same way as the single-file lookup. The project is resolved from the folder id through the
 * cache, and a request id is built with the client's AnalyticsId as its service name. The item is
 * then retrieved by its UniqueId. The parent folder id uses the subscription id instead of the
 * real parent when the project IsCwSubscription and the folder lies directly under the project
 * root. A missing item yields null.
 */
using System;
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
    internal class GetFolderImplementation : IGetFolderImplementation
    {
        private readonly IProjectInfoCacheReader projectInfoCache;
        private readonly IL2FSClient l2fsClient;
        private readonly IRemoteFileSystemCurrencyFactory currencyFactory;

        public GetFolderImplementation(
            IProjectInfoCacheReader projectInfoCache,
            IL2FSClient l2fsClient,
            IRemoteFileSystemCurrencyFactory currencyFactory)
        {
            // Every dependency is checked here, so ExecuteAsync can use the fields without null
            // checks.
            this.projectInfoCache = projectInfoCache ?? throw new ArgumentNullException(nameof(projectInfoCache));
            this.l2fsClient = l2fsClient ?? throw new ArgumentNullException(nameof(l2fsClient));
            this.currencyFactory = currencyFactory ?? throw new ArgumentNullException(nameof(currencyFactory));
        }

        public async Task<ISingleFolderResponse> ExecuteAsync(
            FileSystemId folderId,
            IRequestIdBuilder requestIdBuilder,
            CancellationToken cancellationToken)
        {
            IProjectInfo projectInfo = this.projectInfoCache.Get(folderId);

            requestIdBuilder.SetServiceName(this.l2fsClient.AnalyticsId);
            string requestId = requestIdBuilder.Build();

            SyncItem syncItem = await this.l2fsClient
                .RetrieveSingleItemByIdAsync(projectInfo.ToContext(), folderId.UniqueId.Value, requestId, cancellationToken)
                .ConfigureAwait(false);

            // No item for this id gives a null response instead of an exception.
            if (syncItem == null)
            {
                return null;
            }

            // The cast assumes the id names a folder; a file item would throw
            // InvalidCastException.
            var folderSyncItem = (FolderSyncItem)syncItem;

            // If this is a cw sub folder then we want to append the subscription ref guid to the folder id of the parent folder
            // But only if the folder is at the top level of the subscription. Otherwise, the path is all wrong.
            string parentGuid = projectInfo.IsCwSubscription && folderSyncItem.ParentFolderId
                        .Equals(projectInfo.ProjectRootFolder, StringComparison.OrdinalIgnoreCase)
                    ? projectInfo.SubscriptionUniqueId
                    : folderSyncItem.ParentFolderId;

            // The parent id is built from ProjectId plus the chosen guid. For example, a top-level
            // folder in an IsCwSubscription project gets a parent built from SubscriptionUniqueId
            // rather than ProjectRootFolder.
            var parentFolderId = L2FSMetaData.CreateFolderId(projectInfo.ProjectId, parentGuid);

            return new SingleFolderResponse(this.currencyFactory.CreateRemoteFolder(folderSyncItem, folderId, parentFolderId));
        }
    }
}
