using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IGetDataExplorerPropertiesImplementation
    {
        Task<IDictionary<string, string>> ExecuteAsync(FileSystemId fileSystemId, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken);
    }
}
