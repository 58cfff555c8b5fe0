using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client.Contracts
{
    /// <summary>
    /// Moves files to and from object storage through signed URLs.
    /// </summary>
    public interface IFileTransferClient
    {
        Task<IFileTransferClientDownloadResult> DownloadFileAsync(string bucketKey, string objectKey, string scopes, Stream destination, string requestIdPrefix, CancellationToken ct = default);

        Task<IFileTransferClientDownloadResult> DownloadFileAsync(string bucketKey, string objectKey, Stream destination, string requestIdPrefix, CancellationToken ct = default);

        Task<IFileTransferClientUploadResult> UploadFileAsync(string bucketKey, string objectKey, string scopes, string path, string requestIdPrefix, CancellationToken ct = default);

        Task<IFileTransferClientUploadResult> UploadFileAsync(string bucketKey, string objectKey, string path, string requestIdPrefix, CancellationToken ct = default);

        Task<IFileTransferClientObjectDetailsResult> GetObjectDetailsAsync(string bucketKey, string objectKey, string scopes, string requestIdPrefix, CancellationToken ct = default);

        Task<IFileTransferClientObjectDetailsResult> GetObjectDetailsAsync(string bucketKey, string objectKey, string requestIdPrefix, CancellationToken ct = default);

        Task<long> GetMaxFileSizeForUploadAsync();
    }
}
