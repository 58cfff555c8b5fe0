/*
 * Lists the children of the top two levels of the remote tree through the common workspace client.
 * ExecuteAsync decodes the parent id's metadata and dispatches on its format. The root yields one
 * folder per hub, and a hub yields one folder per non-archived project. Every other format throws.
 * Both listings share one analytics header and the settings' test-environment flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

using Autodesk.Common.IO;
using Autodesk.HttpClient.CommonWorkspace.Requests;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;

#pragma warning disable SA1600 // Elements must be documented

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1401:Fields must be private", Justification = "To be removed once we get Roslyn 1.2 support")]
    internal sealed class GetChildrenImplementation : IGetChildrenImplementation
    {
        private readonly Autodesk.HttpClient.CommonWorkspace.ICommonWorkspaceClient commonWorkspaceClient;
        private readonly IRemoteFileSystemSettings remoteFileSystemSettings;

        public GetChildrenImplementation(Autodesk.HttpClient.CommonWorkspace.ICommonWorkspaceClient commonWorkspaceClient, IRemoteFileSystemSettings remoteFileSystemSettings)
        {
            this.commonWorkspaceClient = commonWorkspaceClient ?? throw new ArgumentNullException(nameof(commonWorkspaceClient));
            this.remoteFileSystemSettings = remoteFileSystemSettings ?? throw new ArgumentNullException(nameof(remoteFileSystemSettings));
        }

        public async Task<GetChildrenResponse> ExecuteAsync(string hubSourceFilter, FileSystemId rootFolderId, IFileSystemId parentFolderId, IRequestIdBuilder requestIdBuilder)
        {
            // The header is built once, before dispatch, and is passed as the request id to
            // whichever listing runs.
            requestIdBuilder.SetServiceName(this.commonWorkspaceClient.AnalyticsId);
            var analyticsHeader = requestIdBuilder.Build();

            var metaData = MetaData.Deserialize(parentFolderId.MetaData);

            switch (metaData.Format)
            {
                // At the root the hubs become children of rootFolderId, and the hub source filter
                // applies only here.
                case MetaDataFormat.Root:
                    return await this.GetRootChildrenAsync(hubSourceFilter, rootFolderId, analyticsHeader).ConfigureAwait(false);
                case MetaDataFormat.Hub:
                    return await this.GetHubChildrenAsync(parentFolderId, analyticsHeader).ConfigureAwait(false);
                // File metadata, and any other format such as Project, cannot be listed by this
                // class and throws InvalidOperationException.
                case MetaDataFormat.File:
                default:
                    throw new InvalidOperationException("Invalid meta data format");
            }
        }

        private async Task<GetChildrenResponse> GetRootChildrenAsync(string hubSourceFilter, FileSystemId rootFolderId, string requestId)
        {
            // The filter string is passed through unchanged together with the test-environment
            // setting read from the settings.
            var hubsRequest = new GetHubsRequest(hubSourceFilter, requestId, this.remoteFileSystemSettings.AppTestEnvironment());
            var hubs = await this.commonWorkspaceClient.GetHubsAsync(hubsRequest).ConfigureAwait(false);
            // Every hub returned becomes a folder whose parent is the given root id. The array is
            // materialized so the response does not re-run the query.
            var hubFolders = hubs.Hubs.Select(h => RemoteFileSystemCurrencyExtensions.ToFolder(h, rootFolderId)).ToArray();

            // The second argument is false for the hub listing and true for the project listing
            // below.
            return new GetChildrenResponse(hubFolders, false);
        }

        private async Task<GetChildrenResponse> GetHubChildrenAsync(IFileSystemId parentId, string requestId)
        {
            // The hub's unique id selects which hub's projects to fetch; the second argument is
            // passed as null.
            var projectsRequest = new GetProjectsRequest(parentId.UniqueId.Value, null, requestId, this.remoteFileSystemSettings.AppTestEnvironment());
            var projects = await this.commonWorkspaceClient.GetProjectsAsync(projectsRequest).ConfigureAwait(false);
            // Archived projects are dropped before conversion. A hub whose projects are all
            // archived therefore returns an empty array rather than failing.
            var projectFolders = projects.Projects.Where(p => !p.Archived).Select(p => RemoteFileSystemCurrencyExtensions.ToFolder(p, parentId)).ToArray();

            return new GetChildrenResponse(projectFolders, true);
        }
    }
}
