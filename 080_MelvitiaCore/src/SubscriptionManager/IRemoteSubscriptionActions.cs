using System.Threading;
using System.Threading.Tasks;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>What the subscription manager does as a remote subscription syncs: starts, batches applied, failures.</summary>
    public interface IRemoteSubscriptionActions
    {
        void SubscriptionSyncStarted(FileSystemId subscriptionFolderId, string driveType, SubscriptionSyncReason reason);

        Task SubscriptionInitializedAsync(string driveType, ISyncResponse response, CancellationToken ct);

        Task SubscriptionResetSyncStateAsync(string driveType, ISyncResponse response, CancellationToken ct);

        Task SubscriptionUpdatedAsync(string driveType, ISyncResponse response, CancellationToken ct);

        void SubscriptionOperationFailed(string driveType, IFailedSyncResponse response);
    }
}
