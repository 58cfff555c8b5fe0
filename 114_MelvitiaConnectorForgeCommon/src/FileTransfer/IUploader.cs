using System.Threading;
using System.Threading.Tasks;
using Melvitia.Connector.Forge.Common.OSS;

namespace Melvitia.Connector.Forge.Common.FileTransfer
{
    /// <summary>
    /// Uploads a file as an object of a storage bucket.
    /// </summary>
    public interface IUploader
    {
        Task UploadAsync(OssFunctions.OSSFunctionDelegate ossFileUploader, string filePath, string bucketName, string objectKey, CancellationToken cancellationToken);
    }
}
