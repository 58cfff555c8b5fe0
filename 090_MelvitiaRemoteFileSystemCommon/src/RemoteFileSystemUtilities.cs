using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Utility methods used with <see cref="IRemoteFileSystem"/>.
    /// </summary>
    public static class RemoteFileSystemUtilities
    {
        /// <summary>
        /// Provides an <see cref="IEnumerable{T}"/> collection containing the items from <see cref="IRemoteFileSystem.GetChildrenAsync(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext, IFileSystemId, CancellationToken)"/>
        /// Queries.
        /// </summary>
        /// <param name="remoteFileSystem"><see cref="IRemoteFileSystem"/> object to be queried.</param>
        /// <param name="fileSystemId"> Identity of the <see cref="FileSystem.Common.Contracts.SyncObjectId"/> whose subitems are desired. </param>
        /// <param name="ct">Cancellation Token</param>
        public static async Task<IEnumerable<IRemoteFileSystemItem>> GetChildrenItemsAsync(this IRemoteFileSystem remoteFileSystem, IFileSystemId fileSystemId, CancellationToken ct)
        {
            // A new, default ExecutionContext is made for every call, so callers of this helper
            // cannot pass their own context through.
            var result = await remoteFileSystem.GetChildrenAsync(new Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext(), fileSystemId, ct).ConfigureAwait(false);
            // Only the Items of the result are returned; anything else the query result carries is
            // dropped here.
            return result.Items;
        }
        
        /// <inheritdoc cref="GetChildrenItemsAsync(IRemoteFileSystem, FileSystem.Common.Contracts.IFileSystemId, CancellationToken)" />
        public static Task<IEnumerable<IRemoteFileSystemItem>> GetChildrenItemsAsync(this IRemoteFileSystem remoteFileSystem, IRemoteFileSystemItem item, CancellationToken ct)
        {
            // Delegates using item.Id, so a null item throws before any remote query is made.
            return GetChildrenItemsAsync(remoteFileSystem, item.Id, ct);
        }

        /// <inheritdoc cref="GetChildrenItemsAsync(IRemoteFileSystem, FileSystem.Common.Contracts.IFileSystemId, CancellationToken)" />
        public static Task<IEnumerable<IRemoteFileSystemItem>> GetHubsAsync(this IRemoteFileSystem remoteFileSystem, CancellationToken ct)
        {
            // Hubs are taken to be the children of the root folder, so they are listed with the
            // same children query.
            return GetChildrenItemsAsync(remoteFileSystem, remoteFileSystem.RootFolderId, ct);
        }
    }
}
