using Melvitia.Core.Contracts;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.ActivityLogger;

/// <summary>
/// Payload for a per-item sync notification. <c>Path</c> is the item path; <c>ItemType</c>
/// distinguishes the kind of item; <c>FailureReason</c> is an optional short string.
/// </summary>
internal sealed record RemoteSyncUpdatePayload(
    string Path,
    string ItemType,
    bool Success,
    string FailureReason = null);

/// <summary>Payload for a move/rename notification. Contains both source and target paths.</summary>
internal sealed record RemoteSyncMovePayload(
    string SourcePath,
    string TargetPath,
    string ItemType,
    bool Success,
    string FailureReason = null);

/// <summary>Payload for a delete notification.</summary>
internal sealed record RemoteSyncDeletePayload(
    string Path,
    string ItemType,
    bool Success,
    string FailureReason = null);

/// <summary>Payload for the initial-sync lifecycle rows.</summary>
internal sealed record InitialSyncLifecyclePayload(
    string DriveType,
    string SubscriptionName);

/// <summary>Payload for an initial-sync attempt failure record.</summary>
internal sealed record InitialSyncAttemptFailedPayload(
    string DriveType,
    string SubscriptionName,
    int FailedChangesCount,
    int TotalChangesCount);

/// <summary>
/// Writes subscription events under the SubscriptionActivity category; every event goes through the
/// single writer given at construction.
/// </summary>
internal sealed class SubscriptionActivityLogger : ISubscriptionActivityLogger
{
    private IActivityEventWriter writer;

    public SubscriptionActivityLogger(IActivityEventWriter writer)
    {
        this.writer = writer;
    }

    public void LogStateChange(
        ISubscription subscription,
        SubscriptionState newState,
        SubscriptionState? previousState = null)
    {
        // States the persistence filter rejects are dropped silently, so this method records only
        // the subset of transitions that filter accepts.
        if (!SubscriptionActivityPersistence.IsLoggedState(newState))
            return;

        var operation = SubscriptionActivityPersistence.ToActivityOperation(newState);
        // Only the prior state goes into the payload; the new state is carried by the operation,
        // so both must be read together to know the transition.
        var payload = SubscriptionActivityPersistence.CreatePayload(subscription, previousState);
        writer.WriteEvent(
            ActivityCategory.SubscriptionActivity,
            operation,
            payload);
    }

    public void LogUnsubscribed(ISubscription subscription)
    {
        // Passing null leaves PreviousState unset, since unsubscribing is recorded as its own
        // operation rather than a state transition.
        var payload = SubscriptionActivityPersistence.CreatePayload(subscription, null);
        writer.WriteEvent(
            ActivityCategory.SubscriptionActivity,
            ActivityOperation.Unsubscribed,
            payload);
    }
}

/// <summary>
/// PreviousState defaults to null, which marks a row with no known prior state.
/// </summary>
internal sealed record SubscriptionActivityPayload(
    string FolderId,
    string SubscriptionName,
    string DisplaySubscriptionName,
    string SubscriptionFolderPath,
    string PreviousState = null);
