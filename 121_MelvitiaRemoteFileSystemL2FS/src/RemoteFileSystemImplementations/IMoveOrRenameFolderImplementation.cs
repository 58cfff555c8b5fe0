using Melvitia.FileSystem.Common.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IMoveOrRenameFolderImplementation
    {
        Task<ISingleFolderResponse> ExecuteAsync(IFileSystemId folderId, Melvitia.Common.Contracts.FileSystem.Common.FileSystemName originalName, Melvitia.Common.Contracts.FileSystem.Common.FileSystemName newName, IFileSystemId fromParentId, IFileSystemId targetParentId, Melvitia.RemoteFileSystem.Common.IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken);
    }
}
