using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IDeleteFileImplementation
    {
        Task ExecuteAsync(FileSystemId fileId, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken);
    }
}
