using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IGetThumbnailImplementation
    {
        Task<byte[]> ExecuteAsync(FileSystemId fileId, int size, CancellationToken cancellationToken);
    }
}
