using System.Threading.Tasks;
using Autodesk.HttpClient.L2FS.Requests;
using Autodesk.HttpClient.L2FS.Responses;

namespace Autodesk.HttpClient.L2FS
{
    /// <summary>
    /// Contract for the file-storage client; every operation is asynchronous and takes one request
    /// object.
    /// </summary>
    public interface IL2FSClient
    {
        string AnalyticsId { get; }

        Task<SyncFileSystemResponse> SyncFileSystemAsync(SyncFileSystemRequest request);

        Task<GetFileSystemAndCollectionIdResponse> GetFileSystemAndCollectionIdAsync(GetFileSystemAndCollectionIdRequest request);

        Task<CreateFolderResponse> CreateFolderAsync(CreateFolderRequest request);

        /// <summary>
        /// Folder moves take and return interfaces rather than concrete types, unlike the file move
        /// below.
        /// </summary>
        Task<IMoveFolderResponse> MoveFolderAsync(IMoveFolderRequest request);

        /// <summary>
        /// Rename and delete operations return no payload; completion of the task is the only
        /// result.
        /// </summary>
        Task RenameFolderAsync(RenameFolderRequest request);

        Task DeleteFolderAsync(DeleteFolderRequest request);

        /// <summary>
        /// Uploading is split into steps: call this first, then CompleteUploadFileAsync with a
        /// request built from the start response.
        /// </summary>
        Task<StartUploadFileResponse> StartUploadFileAsync(StartUploadFileRequestBase request);

        Task<CompleteUploadFileResponse> CompleteUploadFileAsync(CompleteUploadFileRequestBase request);

        Task<MoveFileResponse> MoveFileAsync(MoveFileRequest request);

        Task RenameFileAsync(RenameFileRequest request);

        Task DeleteFileAsync(DeleteFileRequest request);

        Task<RetrieveItemsByIdResponse> RetrieveItemsByIdAsync(RetrieveItemsByIdRequest request);

        Task<GetDownloadUrlResponse> GetDownloadUrlAsync(GetDownloadUrlRequest request);

        Task<RetrieveAFileVersionResponse> RetrieveAFileVersionAsync(RetrieveAFileVersionRequest request);

        Task CreateRelationshipsAsync(CreateRelationshipsRequest request);

        Task<GetRelationshipsResponse> GetRelationshipsAsync(GetRelationshipsRequest request);
    }
}
