using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IGetChildrenImplementation
    {
        Task<GetChildrenResponse> ExecuteAsync(string hubSourceFilter, FileSystemId rootFolderId, IFileSystemId parentFolderId, IRequestIdBuilder requestIdBuilder);
    }
}
