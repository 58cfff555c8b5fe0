/*
 * Renames and/or moves a single file on the remote L2FS service and turns the service's reply into
 * a SingleFileResponse. ExecuteAsync reads the file's stored metadata and the cached project info.
 * It sends a rename request when the name differs and a move request when the parent folder
 * differs, in that order; when both run, the move's result is the one returned. Both paths end in
 * BuildSingleFileResponseAsync. For files the settings flag as having a customized extension, it
 * asks the service about the file version and rebuilds the display name from the MIME type.
 */
namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    using Autodesk.Common.Exceptions;
    using Autodesk.Extensions;
    using Autodesk.HttpClient.L2FS.Requests;
    using Autodesk.HttpClient.L2FS.Responses.Entities;
    using Melvitia.Common.Contracts.FileSystem.Common;
    using Melvitia.Common.Utilities.Exceptions;
    using Melvitia.FileSystem.Common.Contracts;
    using Melvitia.RemoteFileSystem.Common;
    using Melvitia.RemoteFileSystem.Contracts.Responses;
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using ExceptionUtils = Autodesk.Common.Exceptions.ExceptionUtils;
    using Melvitia.Common.Contracts.Interfaces;

    internal class MoveOrRenameFileImplementation : IMoveOrRenameFileImplementation
    {
        private readonly IProjectInfoCacheReader projectInfoCacheReader;

        private readonly IL2FSClient l2FSClient;

        /// <summary>
        /// Turns the MetaData carried by a FileSystemId into the file's name and parent folder id,
        /// which drive the change checks in ExecuteAsync.
        /// </summary>
        private readonly IL2FSMetaDataSerializer serializer;

        private readonly IRemoteFileSystemSettings remoteFileSystemSettings;

        /// <summary>
        /// Builds the remote file object returned to callers from the service's file item plus the
        /// local ids.
        /// </summary>
        private readonly IRemoteFileSystemCurrencyFactory factory;

        public MoveOrRenameFileImplementation(
            IProjectInfoCacheReader projectInfoCacheReader,
            IL2FSClient l2FSClient,
            IL2FSMetaDataSerializer serializer,
            IRemoteFileSystemSettings remoteFileSystemSettings,
            IRemoteFileSystemCurrencyFactory factory)
        {
            // Every dependency is required; a null argument fails construction with
            // ArgumentNullException.
            this.projectInfoCacheReader = projectInfoCacheReader ?? throw new ArgumentNullException(nameof(projectInfoCacheReader));
            this.l2FSClient = l2FSClient ?? throw new ArgumentNullException(nameof(l2FSClient));
            this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
            this.remoteFileSystemSettings = remoteFileSystemSettings ?? throw new ArgumentNullException(nameof(remoteFileSystemSettings));
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public async Task<SingleFileResponse> ExecuteAsync(FileSystemId fileId, FileSystemName newName, IFileSystemId targetFolderId, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            // Name and parent come from the metadata stored in fileId, so they describe the file
            // as it was when that id was produced.
            IFileMetaData fileMetaData = this.serializer.DeserializeFileData(MetaData.Deserialize(fileId.MetaData));
            var projectInfo = this.projectInfoCacheReader.Get(fileId);
            L2FSContext context = projectInfo.ToContext();
            // Set once before any Build call below, so every request id in this operation is built
            // after the service name is set.
            requestIdBuilder.SetServiceName(this.l2FSClient.AnalyticsId);
            SingleFileResponse response = null;
            // Decided from the current name, not the new one, and reused by both the rename and
            // the response building.
            bool isFileWithCustomizedExtension = this.remoteFileSystemSettings.IsFileWithCustomizedExtension(fileMetaData.Name);
            // Culture-invariant comparison is case-sensitive, so a change only in letter case
            // counts as a rename.
            if (!fileMetaData.Name.Equals(newName.Value, StringComparison.InvariantCulture))
            {
                //checking that the file extension is not being changed implicitly by the caller
                if (!Path.GetExtension(fileMetaData.Name).Equals(Path.GetExtension(newName.Value), StringComparison.OrdinalIgnoreCase))
                {
                    // Extensions are compared ignoring case, so "a.TXT" to "b.txt" passes, while
                    // "a.txt" to "a.csv" or dropping the extension to "a" throws.
                    throw new ExpectedException("RenameFileToAsync was called with a different file extension. Rename does not support changing the file extension.");
                }

                // Rename is sent before move; if the move below also runs, its response replaces
                // this one.
                response = await this.RenameFileAsync(fileId, isFileWithCustomizedExtension, newName, targetFolderId, context, requestIdBuilder, cancellationToken)
                    .ConfigureAwait(false);
            }

            // Ordinal comparison of the stored parent id with the target's unique id; equal ids
            // mean no move request.
            if (!fileMetaData.ParentFolderId.Equals(targetFolderId.UniqueId.Value, StringComparison.Ordinal))
            {
                response = await this.MoveFileAsync(fileId, isFileWithCustomizedExtension, targetFolderId, context, requestIdBuilder, cancellationToken)
                    .ConfigureAwait(false);
            }

            if (response == null)
            {
                // Reached only when both name and parent match, so the call would change nothing.
                throw new ExpectedException("MoveFileToAsync was called with no changes requested");
            }

            return response;
        }

        private async Task<SingleFileResponse> MoveFileAsync(FileSystemId fileId, bool isFileWithCustomizedExtension, IFileSystemId targetFolderId, L2FSContext l2FSContext, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            // Builds a separate request id for the move request.
            var moveFileRequest = new MoveFileRequest(l2FSContext, fileId.UniqueId.Value, targetFolderId.UniqueId.Value, requestIdBuilder.Build());

            var moveResponse = await this.l2FSClient.MoveFileAsync(moveFileRequest, cancellationToken).ConfigureAwait(false);
            var movedFile = moveResponse.MovedFile;

            // targetFolderId becomes the parent recorded in the response, while the file keeps its
            // original fileId.
            return await this.BuildSingleFileResponseAsync(
                fileId,
                isFileWithCustomizedExtension,
                targetFolderId,
                l2FSContext,
                movedFile,
                requestIdBuilder,
                cancellationToken)
            .ConfigureAwait(false);
        }

        private async Task<SingleFileResponse> RenameFileAsync(FileSystemId fileId, bool isFileWithCustomizedExtension, FileSystemName newName, IFileSystemId targetFolderId, L2FSContext l2FSContext, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            var newFileSystemName = newName.Value;
            // Example: a new name "bracket.abc" is sent as "bracket"; ExecuteAsync has already
            // ensured the extension matches the old one.
            if (isFileWithCustomizedExtension)
            {
                //This will allow changing a file's name omitting the extension, and we will keep its original extension
                newFileSystemName = Path.GetFileNameWithoutExtension(newFileSystemName);
            }

            string newRequestId = requestIdBuilder.Build();
            var renameRequest = new RenameFileRequest(l2FSContext, fileId.UniqueId.Value, newFileSystemName, newRequestId);
            var renameResponse = await this.l2FSClient.RenameFileAsync(renameRequest, cancellationToken).ConfigureAwait(false);
            var fileSyncItem = renameResponse.RenamedFile;

            // targetFolderId equals the current parent here unless a move follows, in which case
            // the move's response is returned instead.
            return await this.BuildSingleFileResponseAsync(
                fileId,
                isFileWithCustomizedExtension,
                targetFolderId,
                l2FSContext,
                fileSyncItem,
                requestIdBuilder,
                cancellationToken)
                .ConfigureAwait(false);
        }

        private async Task<SingleFileResponse> BuildSingleFileResponseAsync(FileSystemId fileId, bool isFileWithCustomizedExtension, IFileSystemId targetFolderId, L2FSContext l2FSContext, FileSyncItem fsItem, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            // By default the response uses the name the service reports for the item.
            string fileName = fsItem.Name;
            if (isFileWithCustomizedExtension)
            {
                // For customized-extension files the name is recomputed from the MIME type, which
                // costs one extra version request to the service.
                fileName = await this.GenerateFileNameAsync(l2FSContext, fsItem, requestIdBuilder, cancellationToken).ConfigureAwait(false);
            }

            return new SingleFileResponse(this.factory.CreateRemoteFile(fsItem, fileId, targetFolderId, fileName));
        }

        private async Task<string> GenerateFileNameAsync(L2FSContext l2FSContext, FileSyncItem fsItem, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            // A missing version component stops here via GetNonNullOrThrow, before any version
            // request is sent.
            var version = ExceptionUtils.GetNonNullOrThrow(fsItem.Components.Version, nameof(fsItem.Components.Version), nameof(this.GenerateFileNameAsync));

            // Asks the service whether this specific version is a composite design, which feeds
            // the name generation below.
            var isCompositeDesign = await this.IsCompositeDesignAsync(l2FSContext, fsItem.Id, version.Id, requestIdBuilder, cancellationToken).ConfigureAwait(false);

            string newFileName = fsItem.Name;
            // Without a MIME type the service's name is returned unchanged.
            if (fsItem.MimeType != null)
            {
                newFileName = this.remoteFileSystemSettings.GenerateNewNameBasedOnMimeType(fsItem.Name, fsItem.MimeType, isCompositeDesign);
            }

            return newFileName;
        }

        /// <summary>
        /// Fetches the version record by file id and version id and returns only its
        /// IsCompositeDesign flag.
        /// </summary>
        private async Task<bool> IsCompositeDesignAsync(L2FSContext l2fsContext, string fileId, string versionId, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            var request = new RetrieveAFileVersionRequest(
                l2fsContext,
                fileId,
                versionId,
                requestIdBuilder.Build());

            var response = await this.l2FSClient.RetrieveAFileVersionAsync(request, cancellationToken).ConfigureAwait(false);

            return response.FileVersionItem.IsCompositeDesign;
        }
    }
}
