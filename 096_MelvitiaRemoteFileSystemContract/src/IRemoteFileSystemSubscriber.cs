using System;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Contracts
{
    /// <summary>Receives a remote subscription's sync progress.</summary>
    public interface IRemoteFileSystemSubscriber
    {
        event EventHandler OnSyncComplete;

        void NotifyOfSyncStart(FileSystemId id, SubscriptionSyncReason reason);

        /// <summary>Takes one batch of the subscription's remote changes.</summary>
        Task ConsumeSyncResponseAsync(ISyncResponse response, CancellationToken ct);

        /// <summary>Takes a sync that failed.</summary>
        void ConsumeSyncError(IFailedSyncResponse failureResponse);
    }
}
