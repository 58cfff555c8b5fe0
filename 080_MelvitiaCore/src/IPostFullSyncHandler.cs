/*
 * Follow-up handling after a full sync. Initialize receives a subscription's store access, drive
 * type, folder id and store key. CompleteOrRetry then acts asynchronously on a SyncOutcome and can
 * be cancelled.
 */
using Melvitia.FileSystem.Common.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    internal interface IPostFullSyncHandler
    {
        void Initialize(ISyncStoreAccess syncStoreAccess, string driveType, FileSystemId subscriptionFolderId, string storeKey);
        Task CompleteOrRetry(FileSystemId subscriptionId, string driveType, string storeKey, SyncOutcome outcome, CancellationToken cancellationToken);
    }
}
