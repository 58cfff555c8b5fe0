/*
 * Asks the remote file system service for the root folder id of one collection and file system,
 * using a single retrieve request through the injected client. Each call builds a new request id
 * from an empty execution context and sets the client's analytics id as its service name. A null
 * or empty root folder id in the response becomes null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.HttpClient.L2FS.Requests;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;


namespace Melvitia.RemoteFileSystem.L2FS
{
    internal sealed class L2FSProjectRootFolderProvider : IProjectRootFolderProvider
    {
        private readonly IL2FSClient l2fsClient;
        private readonly IRequestIdBuilderFactory requestIdBuilderFactory;

        public L2FSProjectRootFolderProvider(IL2FSClient l2fsClient, IRequestIdBuilderFactory requestIdBuilderFactory)
        {
            this.l2fsClient = l2fsClient ?? throw new ArgumentNullException(nameof(l2fsClient));
            this.requestIdBuilderFactory = requestIdBuilderFactory ?? throw new ArgumentNullException(nameof(requestIdBuilderFactory));
        }

        public async Task<string> TryGetRootFolderIdAsync(string collectionId, string fileSystemId, CancellationToken cancellationToken)
        {
            var context = new L2FSContext(collectionId, fileSystemId);
            var requestId = requestIdBuilderFactory.Create(ExecutionContext.Empty);
            requestId.SetServiceName(l2fsClient.AnalyticsId);
            var request = new RetrieveFileSystemRequest(context, requestId.Build());

            var response = await l2fsClient
                .RetrieveFileSystemAsync(request, cancellationToken)
                .ConfigureAwait(false);

            // Callers get null rather than an empty string, so they can test for a missing root
            // folder with a single null check.
            return string.IsNullOrEmpty(response.RootFolderId)
                ? null
                : response.RootFolderId;
        }
    }
}
