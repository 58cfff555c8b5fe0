using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IGetCloudStorageFileDetailsImplementation
    {
        Task<CloudStorageFileDetails> ExecuteAsync(FileSystemId fileSystemId, IRequestIdBuilder requestIdBuilder, CancellationToken ct);
    }
}
