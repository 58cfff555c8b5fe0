/*
 * Creates a folder on the L2FS service under a given parent and returns it as a remote folder.
 * ExecuteAsync first reads the project id out of the parent id's serialized metadata and fetches
 * that project's info from the cache. It then builds an analytics header and chooses the real
 * parent id. The create request is sent through the L2FS client, and the created folder is
 * converted by the currency factory.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

using Autodesk.Common.IO;
using Autodesk.HttpClient.L2FS.Requests;
using Autodesk.HttpClient.L2FS.Responses.Entities;

using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;

#pragma warning disable SA1600 // Elements must be documented

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1401:Fields must be private", Justification = "To be removed once we get Roslyn 1.2 support")]
    internal class CreateFolderImplementation : ICreateFolderImplementation
    {
        private readonly IL2FSClient l2FSClient;
        private readonly IProjectInfoCacheReader projectInfoCacheReader;
        private readonly IRemoteFileSystemCurrencyFactory currencyFactory;

        public CreateFolderImplementation(IL2FSClient l2FSClient, IProjectInfoCacheReader projectInfoCacheReader, IRemoteFileSystemCurrencyFactory currencyFactory)
        {
            // Each dependency is checked at construction, so a null one fails here with
            // ArgumentNullException rather than later inside ExecuteAsync.
            this.l2FSClient = l2FSClient ?? throw new ArgumentNullException(nameof(l2FSClient));
            this.projectInfoCacheReader = projectInfoCacheReader ?? throw new ArgumentNullException(nameof(projectInfoCacheReader));
            this.currencyFactory = currencyFactory ?? throw new ArgumentNullException(nameof(currencyFactory));
        }

        public async Task<ISingleFolderResponse> ExecuteAsync(
            IFileSystemId parentFolderId, FileSystemName name, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            // The project is found from the project id stored in the parent's metadata, not by
            // looking up the parent id in the cache.
            var parentMetadata = MetaData.Deserialize(parentFolderId.MetaData);
            var parentProjectId = L2FSMetaData.ExtractProjectId(parentMetadata);
            var projectInfo = this.projectInfoCacheReader.GetByProjectId(parentProjectId);

            // The service name must be set before Build so that the header built next carries the
            // L2FS client's analytics id.
            requestIdBuilder.SetServiceName(this.l2FSClient.AnalyticsId);
            var analyticsHeader = requestIdBuilder.Build();

            // If the project has IsCwSubscription set and the parent's metadata is in Project
            // format, the folder goes under the project's root folder id. Otherwise the parent's
            // own unique id is used. For example, a Project-format parent in a project without
            // that flag uses parentFolderId.UniqueId.Value.
            string parentId = projectInfo.IsCwSubscription && parentMetadata.Format == MetaDataFormat.Project
                ? projectInfo.ProjectRootFolder
                : parentFolderId.UniqueId.Value;

            var createRequest = new CreateFolderRequest(
                projectInfo.ToContext(),
                parentId,
                (string)(RelativePath)name,
                analyticsHeader);

            // Only CreatedFolder is kept from the response; it and the parent's project id are
            // what the factory needs.
            FolderSyncItem syncItem = (await this.l2FSClient.CreateFolderAsync(createRequest, cancellationToken).ConfigureAwait(false)).CreatedFolder;

            return new SingleFolderResponse(
                this.currencyFactory.CreateRemoteFolder(syncItem, parentProjectId));
        }
    }
}
