using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client.Contracts
{
    /// <summary>
    /// Makes the pieces of a transfer for one configuration.
    /// </summary>
    public interface IFileTransferClientInternalFactory
    {
        IDownloadClient CreateDownloadClient(IClientConfiguration clientConfiguration);

        IDownloadStreamHasher CreateDownloadStreamHasher(Stream destination);

        IFileTransferClient CreateFileTransferClient(IClientConfiguration clientConfiguration);

        IUploadClient CreateUploadClient(IClientConfiguration clientConfiguration);

        IInfoClient CreateInfoClient(IClientConfiguration clientConfiguration);

        ISignedUrlProvider CreateSignedUrlProvider(
            IClientConfiguration clientConfiguration,
            Func<int, CancellationToken, Task<IReadOnlyList<(Uri Uri, long Size)>>> fetchUrls,
            Func<Uri, DateTimeOffset?> tryGetExpiry);
    }
}
