using System.Threading;
using System.Threading.Tasks;
using Melvitia.Connector.Forge.Common.OSS;

namespace Melvitia.Connector.Forge.Common.FileTransfer
{
    /// <summary>
    /// Downloads an object of a storage bucket into a file.
    /// </summary>
    public interface IDownloader
    {
        Task DownloadAsync(OssFunctions.OSSFunctionDelegate ossFileDownloader, string filePath, string bucketName, string objectKey, CancellationToken cancellationToken);
    }
}
