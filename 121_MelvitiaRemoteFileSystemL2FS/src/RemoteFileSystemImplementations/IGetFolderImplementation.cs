using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IGetFolderImplementation
    {
        Task<ISingleFolderResponse> ExecuteAsync(FileSystemId folderId, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken);
    }
}
