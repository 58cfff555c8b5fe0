/*
 * Declares the asynchronous contract for a client that operates on a remote file system: syncing
 * and resolving it, creating, moving, renaming and deleting folders and files, uploading in two
 * calls, and reading items, download URLs, file versions, relationships and permissions. Every
 * operation takes its own request object and a cancellation token and returns a task, so callers
 * depend only on this interface.
 */
using System.Threading;
using System.Threading.Tasks;
using Autodesk.HttpClient.L2FS.Requests;
using Autodesk.HttpClient.L2FS.Responses;

namespace Autodesk.HttpClient.L2FS
{
    public interface IL2FSClient
    {
        string AnalyticsId { get; }

        /// <summary>
        /// The token has no default value, so callers that cannot cancel must pass
        /// CancellationToken.None explicitly.
        /// </summary>
        Task<SyncFileSystemResponse> SyncFileSystemAsync(SyncFileSystemRequest request, CancellationToken cancellationToken);

        Task<GetFileSystemAndCollectionIdResponse> GetFileSystemAndCollectionIdAsync(GetFileSystemAndCollectionIdRequest request, CancellationToken cancellationToken);

        Task<CreateFolderResponse> CreateFolderAsync(CreateFolderRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Both request and response are interfaces here, so an implementation may accept and
        /// return different concrete shapes for a folder move.
        /// </summary>
        Task<IMoveFolderResponse> MoveFolderAsync(IMoveFolderRequest request, CancellationToken cancellationToken);

        Task<RenameFolderResponse> RenameFolderAsync(RenameFolderRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a result-less task, so a caller learns only whether the delete completed or
        /// faulted.
        /// </summary>
        Task DeleteFolderAsync(DeleteFolderRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Takes a base request type, so any derived start-upload request can be passed; the
        /// completing call below likewise takes a base type.
        /// </summary>
        Task<StartUploadFileResponse> StartUploadFileAsync(StartUploadFileRequestBase request, CancellationToken cancellationToken);

        Task<CompleteUploadFileResponse> CompleteUploadFileAsync(CompleteUploadFileRequestBase request, CancellationToken cancellationToken);

        Task<MoveFileResponse> MoveFileAsync(MoveFileRequest request, CancellationToken cancellationToken);

        Task<RenameFileResponse> RenameFileAsync(RenameFileRequest request, CancellationToken cancellationToken);

        Task DeleteFileAsync(DeleteFileRequest request, CancellationToken cancellationToken);

        Task<RetrieveItemsByIdResponse> RetrieveItemsByIdAsync(RetrieveItemsByIdRequest request, CancellationToken cancellationToken);

        Task<GetDownloadUrlResponse> GetDownloadUrlAsync(GetDownloadUrlRequest request, CancellationToken cancellationToken);

        Task<RetrieveAFileVersionResponse> RetrieveAFileVersionAsync(RetrieveAFileVersionRequest request, CancellationToken cancellationToken);

        Task CreateRelationshipsAsync(CreateRelationshipsRequest request, CancellationToken cancellationToken);

        Task<GetRelationshipsResponse> GetRelationshipsAsync(GetRelationshipsRequest request, CancellationToken cancellationToken);

        Task<RetrieveFileSystemPermissionsResponse> RetrieveFileSystemPermissionsAsync(RetrieveFileSystemPermissionsRequest request, CancellationToken cancellationToken);

        Task<RetrieveFileSystemResponse> RetrieveFileSystemAsync(RetrieveFileSystemRequest request, CancellationToken cancellationToken);
    }
}
