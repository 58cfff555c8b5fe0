using System;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Fetches one subscription's changes from its service, for the sync looper that calls it again and again.
    /// </summary>
    public interface ISyncClient : IDisposable
    {
        SubscriptionSyncReason SyncReason { get; }

        /// <returns>Whether the looper goes on.</returns>
        Task<bool> SyncAsync(CancellationToken cancellationToken);
    }
}
