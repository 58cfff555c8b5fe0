using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client.Contracts
{
    public interface IUploadClient
    {
        Task<IFileTransferClientUploadResult> UploadAsync(string bucketKey, string objectKey, string scopes, string path, IRequestIdGenerator requestIdGenerator, CancellationToken ct = default);

        Task<long> GetMaxFileSizeForUploadAsync();
    }
}
