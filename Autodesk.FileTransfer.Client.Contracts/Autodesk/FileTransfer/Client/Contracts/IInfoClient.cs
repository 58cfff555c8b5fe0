using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client.Contracts
{
    public interface IInfoClient
    {
        Task<IFileTransferClientObjectDetailsResult> GetObjectDetailsAsync(string bucketKey, string objectKey, string scopes, IRequestIdGenerator requestIdGenerator, CancellationToken ct = default);
    }
}
