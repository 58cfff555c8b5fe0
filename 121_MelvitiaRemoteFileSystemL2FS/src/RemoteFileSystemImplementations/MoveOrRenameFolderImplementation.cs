/*
 * Renames and/or moves a folder on the remote L2FS service and wraps the result in an
 * ISingleFolderResponse. ExecuteAsync resolves the project context from cache and sends a rename
 * when the name changes and a move when the parent changes, rename first. It returns the last
 * response produced and throws when neither applies. The move request targets a cloud parent id
 * that may be replaced by the project's root folder, while the response keeps the local
 * targetParentId.
 */
namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    using Autodesk.Extensions;
    using Autodesk.HttpClient.L2FS.Requests;
    using Melvitia.Common.Utilities.Exceptions;
    using Melvitia.FileSystem.Common.Contracts;
    using Melvitia.RemoteFileSystem.Common;
    using Melvitia.RemoteFileSystem.Contracts.Responses;
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Melvitia.Common.Contracts.Interfaces;

    internal sealed class MoveOrRenameFolderImplementation : IMoveOrRenameFolderImplementation
    {
        private readonly IProjectInfoCacheReader projectInfoCacheReader;

        private readonly IL2FSClient l2FSClient;

        private readonly IRemoteFileSystemCurrencyFactory currencyFactory;

        public MoveOrRenameFolderImplementation(IProjectInfoCacheReader projectInfoCacheReader, IL2FSClient l2FSClient, IRemoteFileSystemCurrencyFactory currencyFactory)
        {
            // All three dependencies are required; a null argument throws ArgumentNullException.
            this.projectInfoCacheReader = projectInfoCacheReader ?? throw new ArgumentNullException(nameof(projectInfoCacheReader));
            this.l2FSClient = l2FSClient ?? throw new ArgumentNullException(nameof(l2FSClient));
            this.currencyFactory = currencyFactory ?? throw new ArgumentNullException(nameof(currencyFactory));
        }

        public async Task<ISingleFolderResponse> ExecuteAsync(IFileSystemId folderId, Melvitia.Common.Contracts.FileSystem.Common.FileSystemName originalName, Melvitia.Common.Contracts.FileSystem.Common.FileSystemName newName, IFileSystemId fromParentId, IFileSystemId targetParentId, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            var projectInfo = this.projectInfoCacheReader.Get(folderId);
            L2FSContext context = projectInfo.ToContext();
            // Set before any request id is built for the rename or move.
            requestIdBuilder.SetServiceName(this.l2FSClient.AnalyticsId);
            ISingleFolderResponse response = null;

            string newNameFileSystem = newName.Value;
            string originalNameFileSystem = originalName.Value;
            // When the project has IsCwSubscription set and the target's metadata format is
            // Project, the project's root folder is sent to the service in place of the target;
            // otherwise the target's own unique id is used.
            string cloudTargetParentId = projectInfo.IsCwSubscription && MetaData.Deserialize(targetParentId.MetaData).Format == MetaDataFormat.Project
                ? projectInfo.ProjectRootFolder
                : targetParentId.UniqueId.Value;

            // Either check triggers a rename; the ordinal comparison of the raw values means a
            // case-only change such as "docs" to "Docs" still renames, whatever
            // FileSystemName.Equals does.
            if (!originalName.Equals(newName) || !newNameFileSystem.Equals(originalNameFileSystem, StringComparison.Ordinal))
            {
                response = await this.RenameFolderAsync(folderId, newName, targetParentId, context, requestIdBuilder, cancellationToken).ConfigureAwait(false);
            }

            // Parents are compared by identity using the local ids, not the cloud id computed
            // above.
            if (!fromParentId.HasSameIdentityAs(targetParentId))
            {
                string newRequestId = requestIdBuilder.Build();
                // If a rename ran too, this move's response replaces it; the move request also
                // carries newName.
                response = await this.MoveFolderAsync(folderId, newName, targetParentId, cloudTargetParentId, context, newRequestId, cancellationToken).ConfigureAwait(false);
            }

            if (response == null)
            {
                // Thrown when name and parent are both unchanged.
                throw new ExpectedException("MoveFolderToAsync was called with no changes requested");
            }

            return response;
        }

        private async Task<ISingleFolderResponse> MoveFolderAsync(IFileSystemId folderId, Melvitia.Common.Contracts.FileSystem.Common.FileSystemName newName, IFileSystemId targetParentId, string cloudTargetParentId, L2FSContext l2FSContext, string requestId, CancellationToken cancellationToken)
        {
            var moveRequest = new MoveFolderRequest(l2FSContext, newName.Value, folderId.UniqueId.Value, cloudTargetParentId, requestId);
            var moveFileResponse = await this.l2FSClient.MoveFolderAsync(moveRequest, cancellationToken).ConfigureAwait(false);
            var moveFolderResponse = moveFileResponse.MovedFolder;
            // The cast requires folderId to be a FileSystemId at runtime, otherwise it throws
            // InvalidCastException; the response records the local targetParentId, not
            // cloudTargetParentId.
            return new SingleFolderResponse(this.currencyFactory.CreateRemoteFolder(moveFolderResponse, (FileSystemId)folderId, targetParentId));
        }

        private async Task<ISingleFolderResponse> RenameFolderAsync(IFileSystemId folderId, Melvitia.Common.Contracts.FileSystem.Common.FileSystemName newName, IFileSystemId targetParentId, L2FSContext l2FSContext, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            string newRequestId = requestIdBuilder.Build();
            var renameRequest = new RenameFolderRequest(l2FSContext, folderId.UniqueId.Value, (string)newName, newRequestId);
            var renameResponse = await this.l2FSClient.RenameFolderAsync(renameRequest, cancellationToken).ConfigureAwait(false);
            // Unlike the move path, the new name is handed to the factory explicitly;
            // targetParentId is the current parent unless a move follows.
            return new SingleFolderResponse(this.currencyFactory.CreateRemoteFolder(renameResponse.RenamedFolder, (FileSystemId)folderId, targetParentId, (string)newName));
        }
    }
}
