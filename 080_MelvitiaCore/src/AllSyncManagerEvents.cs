/*
 * Pairs four sync-manager events (storage failures, initial subscription sync start and
 * completion, failed sync applies) with matching Fire methods, so one instance serves both
 * subscribers and publishers. Each Fire raises its event synchronously and does nothing when
 * nobody is subscribed. If a handler throws, the exception reaches the Fire caller and handlers
 * later in the list are skipped.
 */
using Melvitia.Common.Contracts.Storage;
using Melvitia.Core.ActivityLogger;
using System;

namespace Melvitia.Core;

internal sealed class AllSyncManagerEvents : IAllSyncManagerEvents, IAllSyncManagerEventsPublisher
{
    public event Action<StorageExceptionEventArgs>? StorageFailureOccurred;
    public event Action<InitialSubscriptionSyncStartedEventArgs>? InitialSubscriptionSyncStarted;
    public event Action<InitialSubscriptionSyncCompletedEventArgs>? InitialSubscriptionSyncCompleted;
    public event Action<SubscriptionSyncApplyFailedEventArgs>? SubscriptionSyncApplyFailed;

    public void FireStorageFailureOccurred(StorageExceptionEventArgs args) => StorageFailureOccurred?.Invoke(args);

    public void FireInitialSubscriptionSyncStarted(InitialSubscriptionSyncStartedEventArgs args) => InitialSubscriptionSyncStarted?.Invoke(args);

    public void FireInitialSubscriptionSyncCompleted(InitialSubscriptionSyncCompletedEventArgs args) => InitialSubscriptionSyncCompleted?.Invoke(args);
    
    public void FireSubscriptionSyncApplyFailed(SubscriptionSyncApplyFailedEventArgs args) => SubscriptionSyncApplyFailed?.Invoke(args);
}
