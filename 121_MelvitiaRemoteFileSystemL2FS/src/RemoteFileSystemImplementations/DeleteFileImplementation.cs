/*
 * Deletes one remote file on the L2FS service. ExecuteAsync finds the file's project in the cache
 * and stamps the request with an analytics header. It then sends a delete request keyed by the
 * file's unique id.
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
    // Implementation of DeleteAsync for L2FS
    internal class DeleteFileImplementation : IDeleteFileImplementation
    {
        private IProjectInfoCacheReader projectInfoCache;
        private IL2FSClient             l2fsClient;

        public DeleteFileImplementation(IProjectInfoCacheReader projectInfoCache, IL2FSClient l2fsClient)
        {
            this.projectInfoCache = projectInfoCache;
            this.l2fsClient = l2fsClient;
        }

        public Task ExecuteAsync(FileSystemId fileId, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            // The cache lookup uses the file id itself, so the file must belong to a project the
            // cache already holds.
            var projectInfo = this.projectInfoCache.Get(fileId);

            requestIdBuilder.SetServiceName(this.l2fsClient.AnalyticsId);
            var analyticsHeader = requestIdBuilder.Build();

            var deleteRequest = new DeleteFileRequest(projectInfo.ToContext(), fileId.UniqueId.Value, analyticsHeader);
            // The method is not async and returns the client's task directly. Failures from the
            // cache lookup or request building are therefore thrown immediately, while failures of
            // the delete itself surface when the caller awaits.
            return this.l2fsClient.DeleteFileAsync(deleteRequest, cancellationToken);
        }
    }
}
