using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IGetFileImplementation
    {
        Task<SingleFileResponse> ExecuteAsync(FileSystemId fileId, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken);
    }
}
