using System;
using System.Threading.Tasks;

namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>Downloads a whole file from a (signed) address into memory.</summary>
    internal interface IFileTransferWebClient
    {
        Task<byte[]> DownloadDataAsync(Uri address);
    }
}
