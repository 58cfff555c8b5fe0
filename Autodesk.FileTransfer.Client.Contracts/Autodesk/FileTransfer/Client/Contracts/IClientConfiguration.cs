using System;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client.Contracts
{
    /// <summary>
    /// Where the storage service is (host and path), how to get a token, and the transfer settings.
    /// </summary>
    public interface IClientConfiguration
    {
        Func<CancellationToken, Task<string>> TokenProvider { get; }

        Action ResetTokenProvider { get; }

        string StorageBase { get; }

        string StoragePath { get; }

        IClientOperationConfiguration UploadConfiguration { get; set; }

        IClientOperationConfiguration DownloadConfiguration { get; set; }

        int Retries { get; set; }

        int SignedUrlExpiryBufferSeconds { get; set; }
    }
}
