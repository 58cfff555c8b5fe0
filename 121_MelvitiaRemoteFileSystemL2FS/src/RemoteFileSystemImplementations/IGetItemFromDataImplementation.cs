using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IGetItemFromDataImplementation
    {
        Task<FileSystemId> ExecuteAsync(string data, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken);
    }
}
