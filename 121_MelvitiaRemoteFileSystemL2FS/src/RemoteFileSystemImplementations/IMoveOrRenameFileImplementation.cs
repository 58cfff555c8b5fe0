using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IMoveOrRenameFileImplementation
    {
        Task<SingleFileResponse> ExecuteAsync(FileSystemId fileId, FileSystemName newName, IFileSystemId targetFolderId, Melvitia.RemoteFileSystem.Common.IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken);
    }
}
