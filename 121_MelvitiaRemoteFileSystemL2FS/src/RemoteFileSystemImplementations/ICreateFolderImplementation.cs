using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface ICreateFolderImplementation
    {
        Task<ISingleFolderResponse> ExecuteAsync(IFileSystemId parentFolderId, FileSystemName name, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken);
    }
}
