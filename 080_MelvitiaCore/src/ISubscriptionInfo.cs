/*
 * Bundles the per-subscription services a sync uses: store access, conflict resolver, sync
 * manipulator, pending delete tracker, backreference cache and property cache, along with the
 * subscription itself. IsStale reports staleness, and UpdateLastSyncTime records a sync.
 */
using SyncEngine;
using Melvitia.Core.ConflictManagement;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core
{
    internal interface ISubscriptionInfo
    {
        ISyncStoreAccess SyncStoreAccess { get; }
        IConflictResolver ConflictResolver { get; }
        ISyncManipulator SyncManipulator { get; }
        IPendingDeleteTracker DeleteTracker { get; }
        IBackreferenceCache BackreferenceCache { get; }
        IPropertyCache PropertyCache { get; }
        ISubscription Subscription { get; }
        bool IsStale { get; }
        void UpdateLastSyncTime();
    }
}
