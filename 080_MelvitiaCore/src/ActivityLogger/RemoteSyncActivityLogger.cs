/*
 * Turns remote-to-local sync notifications into activity-log events. The constructor attaches four
 * handlers, and Dispose detaches the same four. The initial-sync start and completion handlers add
 * and remove subscription names in a shared set. The per-item handler checks that set and drops
 * successful items while that subscription's initial sync is running, but it still logs failures.
 * Each handler builds a payload record and passes it to the writer under the RemoteToLocal
 * category.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using System.Collections.Concurrent;

namespace Melvitia.Core.ActivityLogger;

internal sealed class RemoteSyncActivityLogger : IDisposable
{
    private readonly IAllRemoteToLocalWorkspaceChanges _changes;
    private readonly IAllSyncManagerEvents _syncManagerEvents;
    private readonly Contracts.IActivityEventWriter _writer;
    private readonly IRemoteToLocalExceptionMapper _exceptionMapper;
    /// <summary>
    /// Holds the names of subscriptions whose initial sync is running. Names are compared ignoring
    /// case, so "Docs" and "docs" share one entry, and only the keys matter. The concurrent
    /// dictionary allows adds, removes and lookups from different threads.
    /// </summary>
    private readonly ConcurrentDictionary<string, byte> _activeInitialSyncs = new(StringComparer.OrdinalIgnoreCase);

    public RemoteSyncActivityLogger(
        IAllRemoteToLocalWorkspaceChanges changes,
        IAllSyncManagerEvents syncManagerEvents,
        Contracts.IActivityEventWriter writer,
        IRemoteToLocalExceptionMapper exceptionMapper)
    {
        _changes = changes ?? throw new ArgumentNullException(nameof(changes));
        _syncManagerEvents = syncManagerEvents ?? throw new ArgumentNullException(nameof(syncManagerEvents));
        _writer = writer ?? throw new ArgumentNullException(nameof(writer));
        _exceptionMapper = exceptionMapper ?? throw new ArgumentNullException(nameof(exceptionMapper));

        // Handlers are attached only after every dependency is checked, so a null argument throws
        // before any handler is attached.
        _changes.RemoteSyncActivityOccurred += OnRemoteSyncActivityOccurred;
        _syncManagerEvents.InitialSubscriptionSyncStarted += OnInitialSubscriptionSyncStarted;
        _syncManagerEvents.InitialSubscriptionSyncCompleted += OnInitialSubscriptionSyncCompleted;
        _syncManagerEvents.SubscriptionSyncApplyFailed += OnSubscriptionSyncApplyFailed;
    }

    private void OnInitialSubscriptionSyncStarted(
        InitialSubscriptionSyncStartedEventArgs args)
    {
        // TryAdd ignores a repeated start for the same name, so one completion event then clears
        // that name.
        _activeInitialSyncs.TryAdd(((RelativePath)args.SubscriptionName).Value, 0);

        _writer.WriteEvent(
            ActivityCategory.RemoteToLocal,
            ActivityOperation.InitialSyncStarted,
            new InitialSyncLifecyclePayload(args.DriveType, ((RelativePath)args.SubscriptionName).Value));
    }

    private void OnInitialSubscriptionSyncCompleted(
        InitialSubscriptionSyncCompletedEventArgs args)
    {
        // Removing a name that is absent does nothing. Once a name is removed, successful items
        // for that subscription are logged again.
        _activeInitialSyncs.TryRemove(((RelativePath)args.SubscriptionName).Value, out _);

        _writer.WriteEvent(
            ActivityCategory.RemoteToLocal,
            ActivityOperation.InitialSyncCompleted,
            new InitialSyncLifecyclePayload(args.DriveType, ((RelativePath)args.SubscriptionName).Value));
    }

    private void OnSubscriptionSyncApplyFailed(
        SubscriptionSyncApplyFailedEventArgs args)
    {
        // This handler logs only failures that happen during an initial sync, and it leaves the
        // active set unchanged.
        if (!args.IsInitialSync)
        {
            return;
        }

        _writer.WriteEvent(
            ActivityCategory.RemoteToLocal,
            ActivityOperation.InitialSyncAttemptFailed,
            new InitialSyncAttemptFailedPayload(
                args.DriveType,
                ((RelativePath)args.SubscriptionName).Value,
                args.FailedChangesCount,
                args.TotalChangesCount));
    }

    private void OnRemoteSyncActivityOccurred(RemoteSyncActivity activity)
    {
        // The skip needs all three conditions: success, a subscription key, and that key in the
        // active set. A failed item, or one without a key, is always written.
        if (activity.Success
            && activity.SubscriptionKey is { } subscriptionKey
            && _activeInitialSyncs.ContainsKey(subscriptionKey))
        {
            // Successful writes inside an active initial sync are bulk transfer noise.
            return;
        }

        // Because the item type is converted before the switch, an undefined value throws from
        // this handler, even for operations that would write nothing.
        string itemType = ToItemTypeString(activity.ItemType);
        // The exception is mapped to a reason label only for failures that carry an exception;
        // successes and failures without an exception get null.
        string? failureReason = !activity.Success && activity.FailureException is { } failure
            ? ToFailureReasonString(_exceptionMapper.MapException(failure))
            : null;

        // Operation values outside these four cases fall through, and no event is written.
        switch (activity.Operation)
        {
            case RemoteSyncActivityOperation.Create:
                _writer.WriteEvent(ActivityCategory.RemoteToLocal, ActivityOperation.Create,
                    new RemoteSyncCreatePayload(activity.Path, itemType, activity.Success, failureReason));
                break;
            case RemoteSyncActivityOperation.Update:
                _writer.WriteEvent(ActivityCategory.RemoteToLocal, ActivityOperation.Update,
                    new RemoteSyncUpdatePayload(activity.Path, itemType, activity.Success, failureReason));
                break;
            case RemoteSyncActivityOperation.Move:
                // A move with no source path records an empty string as the source.
                _writer.WriteEvent(ActivityCategory.RemoteToLocal, ActivityOperation.Move,
                    new RemoteSyncMovePayload(activity.SourcePath ?? string.Empty, activity.Path, itemType, activity.Success, failureReason));
                break;
            case RemoteSyncActivityOperation.Delete:
                _writer.WriteEvent(ActivityCategory.RemoteToLocal, ActivityOperation.Delete,
                    new RemoteSyncDeletePayload(activity.Path, itemType, activity.Success, failureReason));
                break;
        }
    }

    /// <summary>
    /// Detaches the handlers attached in the constructor; the writer and the active set are left as
    /// they are.
    /// </summary>
    public void Dispose()
    {
        _changes.RemoteSyncActivityOccurred -= OnRemoteSyncActivityOccurred;
        _syncManagerEvents.InitialSubscriptionSyncStarted -= OnInitialSubscriptionSyncStarted;
        _syncManagerEvents.InitialSubscriptionSyncCompleted -= OnInitialSubscriptionSyncCompleted;
        _syncManagerEvents.SubscriptionSyncApplyFailed -= OnSubscriptionSyncApplyFailed;
    }

    private static string ToItemTypeString(RemoteSyncActivityItemType itemType)
    {
        return itemType switch
        {
            RemoteSyncActivityItemType.File
            => "file",
            RemoteSyncActivityItemType.Folder
            => "folder",
            _ => throw new ArgumentOutOfRangeException(nameof(itemType), itemType, null)
        };
    }

    /// <summary>
    /// Maps each of the seven listed exception categories to a snake_case label; any other value
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    private static string ToFailureReasonString(Melvitia.Common.Contracts.Currency.RemoteToLocalExceptionType reason)
    {
        return reason switch
        {
            Melvitia.Common.Contracts.Currency.RemoteToLocalExceptionType.NotAttempted
            => "not_attempted",
            Melvitia.Common.Contracts.Currency.RemoteToLocalExceptionType.Unknown
            => "unknown",
            Melvitia.Common.Contracts.Currency.RemoteToLocalExceptionType.FileOpen
            => "file_open",
            Melvitia.Common.Contracts.Currency.RemoteToLocalExceptionType.InvalidName
            => "invalid_name",
            Melvitia.Common.Contracts.Currency.RemoteToLocalExceptionType.UnappliedLocalChanges
            => "unapplied_local_changes",
            Melvitia.Common.Contracts.Currency.RemoteToLocalExceptionType.ScanPending
            => "scan_pending",
            Melvitia.Common.Contracts.Currency.RemoteToLocalExceptionType.NameConflict
            => "name_conflict",
            _ => throw new ArgumentOutOfRangeException(nameof(reason), reason, null)
        };
    }
}
