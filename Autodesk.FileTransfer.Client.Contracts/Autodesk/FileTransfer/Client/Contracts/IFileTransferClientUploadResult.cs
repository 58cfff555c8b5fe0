using System.Net.Http.Headers;

namespace Autodesk.FileTransfer.Client.Contracts
{
    public interface IFileTransferClientUploadResult
    {
        ContentDispositionHeaderValue Metadata { get; }
    }
}
