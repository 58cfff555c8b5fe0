/*
 * Deletes one remote folder on the L2FS service. The folder's project is resolved from the cache
 * and an analytics header is built for the request. A delete request carrying the folder's unique
 * id is then passed to the client.
 */
using System.Threading;
using System.Threading.Tasks;

using Autodesk.HttpClient.L2FS;
using Autodesk.HttpClient.L2FS.Requests;

using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.L2FS;
using Melvitia.FileSystem.Common.Contracts;

#pragma warning disable SA1600  // Elements must be documented

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal class DeleteFolderImplementation : IDeleteFolderImplementation
    {
        private IProjectInfoCacheReader projectInfoCacheReader;
        private IL2FSClient             l2fsClient;

        public DeleteFolderImplementation(IProjectInfoCacheReader projectInfoCacheReader, IL2FSClient l2fsClient)
        {
            this.projectInfoCacheReader = projectInfoCacheReader;
            this.l2fsClient = l2fsClient;
        }

        public Task ExecuteAsync(FileSystemId folderId, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            // The folder id is the lookup key, so the folder's project must already be cached.
            var projectInfo = this.projectInfoCacheReader.Get(folderId);

            // Setting the service name before Build makes the header identify the L2FS client.
            requestIdBuilder.SetServiceName(this.l2fsClient.AnalyticsId);
            var analyticsHeader = requestIdBuilder.Build();

            var deleteRequest = new DeleteFolderRequest(projectInfo.ToContext(), folderId.UniqueId.Value, analyticsHeader);
            // The client's task is returned without awaiting. Errors raised before this line are
            // thrown synchronously, and errors from the delete call appear when the returned task
            // is awaited.
            return this.l2fsClient.DeleteFolderAsync(deleteRequest, cancellationToken);
        }
    }
}
