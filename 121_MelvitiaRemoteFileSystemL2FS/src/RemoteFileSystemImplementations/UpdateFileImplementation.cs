/*
 * Uploads new content for an existing remote file and returns the updated file. The cached project
 * info for the file gives the request context; the current server item is fetched by the file's
 * unique id and passed to the uploader together with the reference lists. The item the upload
 * returns is turned into a remote file whose parent id is built by the same rule the sync client
 * uses for folders. One request id builder is used throughout: its service name is set once, one
 * id is built for the fetch, and the builder itself goes on to the uploader.
 */
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts.Responses;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal class UpdateFileImplementation : IUpdateFileImplementation
    {
        private readonly IProjectInfoCacheReader projectInfoCache;
        private readonly IL2FSClient l2fsClient;
        private readonly IL2FSFileUpload l2fsFileUpload;
        private readonly IRemoteFileSystemCurrencyFactory factory;

        public UpdateFileImplementation(IProjectInfoCacheReader projectInfoCache,
            IL2FSClient l2fsClient,
            IL2FSFileUpload l2fsFileUpload,
            IRemoteFileSystemCurrencyFactory factory)
        {
            this.projectInfoCache = projectInfoCache;
            this.l2fsClient = l2fsClient;
            this.l2fsFileUpload = l2fsFileUpload;
            this.factory = factory;
        }

        public async Task<SingleFileResponse> ExecuteAsync(
            IFileSystemId fileSystemId,
            FilePath tempFilePath,
            System.Collections.Generic.IEnumerable<Contracts.IFileSystemReference> referencedFileIds,
            System.Collections.Generic.IEnumerable<Contracts.IFileSystemReference> circularReferenceParentFileIds,
            IRequestIdBuilder requestIdBuilder,
            CancellationToken ct)
        {
            // All later steps use this project info for ids and the request context.
            var projectInfo = projectInfoCache.Get(fileSystemId);
            // Set before Build so the fetch's request id carries the client's service name.
            requestIdBuilder.SetServiceName(l2fsClient.AnalyticsId);
            string requestId = requestIdBuilder.Build();
            // The fetch runs before the upload, which receives the server's current state of the
            // item.
            var retrievedItem = await RetrieveSyncItemAsync(
                                              projectInfo,
                                              fileSystemId,
                                              requestId,
                                              ct)
                                          .ConfigureAwait(continueOnCapturedContext: false);
            
            var syncItem = await l2fsFileUpload.UploadFileAsync(
                                                          projectInfo,
                                                          retrievedItem,
                                                          null,
                                                          fileSystemId,
                                                          tempFilePath,
                                                          referencedFileIds,
                                                          circularReferenceParentFileIds,
                                                          requestIdBuilder,
                                                          ct
                                                      )
                                                      .ConfigureAwait(continueOnCapturedContext: false);

            // Matches SyncClient.AddFolder: in a CW subscription a file directly under the project
            // root is parented to the subscription's unique id, so the returned file's parent
            // matches the id that sync assigns.
            string folderId = projectInfo.IsCwSubscription &&
                syncItem.ParentFolderId.Equals(projectInfo.ProjectRootFolder,
                    System.StringComparison.OrdinalIgnoreCase)
                                  ? projectInfo.SubscriptionUniqueId
                                  : syncItem.ParentFolderId;
            var folderFileSystemId = L2FSMetaData.CreateFolderId(projectInfo.ProjectId, folderId);
            var file = factory.CreateRemoteFile(
                syncItem,
                folderFileSystemId,
                projectInfo.ProjectId);
            return new SingleFileResponse(file);
        }

        private async Task<Autodesk.HttpClient.L2FS.Responses.Entities.SyncItem> RetrieveSyncItemAsync(
            IProjectInfo projectInfo,
            IFileSystemId fileSystemId,
            string requestId,
            CancellationToken ct)
        {
            // The context is rebuilt from the cached project info on each call.
            var l2fsContext = projectInfo.ToContext();
            return await l2fsClient.RetrieveSingleItemByIdAsync(l2fsContext, fileSystemId.UniqueId.Value, requestId, ct)
                                   .ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
