using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IPermanentIdsImplementation
    {
        Task<IReadOnlyDictionary<string, IFileSystemId>> GetItemIdsByPermanentIdsAsync(IEnumerable<string> permanentIds, Melvitia.RemoteFileSystem.Common.IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken);

        string GetPermanentIdForItem(FileSystemId itemId);
    }
}
