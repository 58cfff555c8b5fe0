using System.Net.Http.Headers;

namespace Autodesk.FileTransfer.Client.Contracts
{
    public interface IFileTransferClientDownloadResult
    {
        ContentDispositionHeaderValue Metadata { get; }

        string Hash { get; }
    }
}
