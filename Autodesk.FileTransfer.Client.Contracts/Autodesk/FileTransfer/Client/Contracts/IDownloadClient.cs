using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client.Contracts
{
    public interface IDownloadClient
    {
        Task<IFileTransferClientDownloadResult> DownloadAsync(string bucketKey, string objectKey, string scopes, Stream destination, IRequestIdGenerator requestIdGenerator, CancellationToken ct = default);
    }
}
