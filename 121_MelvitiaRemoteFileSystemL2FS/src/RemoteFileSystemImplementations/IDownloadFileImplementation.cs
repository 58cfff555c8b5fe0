using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IDownloadFileImplementation
    {
        Task ExecuteAsync(FileSystemId fileId, Stream output, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken);
    }
}
