using System;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client.Contracts
{
    /// <summary>
    /// Hands out the signed URL of each part, fetching new ones before they expire.
    /// </summary>
    public interface ISignedUrlProvider
    {
        Task<(Uri url, long size)> GetSignedUrlAsync(int partNumber, CancellationToken cancellationToken);

        void Advance();

        Task RefreshUrlsAsync(int partNumber, CancellationToken cancellationToken);
    }
}
