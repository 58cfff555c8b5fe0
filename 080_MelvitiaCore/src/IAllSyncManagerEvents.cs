/*
 * Public view of four sync manager events: storage failure, initial subscription sync start and
 * completion, and sync apply failure. ISyncManagerEvents declares the same four with identical
 * handler types.
 */
using Melvitia.Common.Contracts.Storage;
using Melvitia.Core.ActivityLogger;
using System;

namespace Melvitia.Core
{
    public interface IAllSyncManagerEvents
    {
        event Action<StorageExceptionEventArgs> StorageFailureOccurred;
        event Action<InitialSubscriptionSyncStartedEventArgs> InitialSubscriptionSyncStarted;
        event Action<InitialSubscriptionSyncCompletedEventArgs> InitialSubscriptionSyncCompleted;
        event Action<SubscriptionSyncApplyFailedEventArgs> SubscriptionSyncApplyFailed;
    }
}
