using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IGetReferencedItemsImplementation
    {
        Task<IEnumerable<IReferencedRemoteFile>> ExecuteAsync(IFileSystemId fileId, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken);
    }
}
