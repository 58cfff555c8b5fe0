/*
 * Listens to the permissions manager's `PermissionsChanged` event from construction until disposal
 * and keeps at most one pending apply request per subscription. Diffs other than the initial sync
 * become sets of affected folder IDs, which are merged into any request already pending. A
 * full-subscription mark replaces whatever was pending. `TakeChanged` removes and returns the
 * request so a consumer handles it once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.Core.Permissions.Notifications;

namespace Melvitia.Core.Permissions;

/// <summary>
/// Records which subscriptions had semantic permission changes so the next local FSWatcher batch
/// can apply delta permissions in the same batch.
/// </summary>
internal sealed class PermissionsChangedTracker : IPermissionsChangedTracker, IDisposable
{
    private readonly IPermissionsManager _permissionsManager;
    /// <summary>
    /// Stored as an int so `Interlocked.Exchange` can flip it atomically in `Dispose`.
    /// </summary>
    private int _isDisposed;

    /// <summary>
    /// Subscription IDs whose stored permissions changed since the last new-file batch was processed.
    /// </summary>
    private readonly ConcurrentDictionary<SyncObjectId, PermissionApplyRequest> _changedSubscriptions = new();

    public PermissionsChangedTracker(IPermissionsManager permissionsManager)
    {
        _permissionsManager = permissionsManager;
        // The manager's event holds a delegate to this instance, so `Dispose` must run to detach
        // it.
        _permissionsManager.PermissionsChanged += OnPermissionsChanged;
    }

    private void OnPermissionsChanged(object? sender, PermissionsChangedEventArgs e)
    {
        // Initial sync is the baseline and is not recorded as a change.
        if (e.DiffResult.IsInitialSync)
        {
            return;
        }

        MarkChanged(e.SubscriptionFolderId, e.DiffResult);
    }

    /// <summary>
    /// Folder IDs from the added, removed and changed lists all count as affected, with no
    /// distinction between the kinds of change.
    /// </summary>
    private void MarkChanged(FileSystemId subscriptionFolderId, PermissionsDiffResult diff)
    {
        RecordAffectedSubtrees(subscriptionFolderId, CollectFolderIds(diff));
    }

    public void MarkFullSubscriptionChanged(FileSystemId subscriptionFolderId)
    {
        // Both the add and the update paths yield `FullSubscription`, so any pending subtree list
        // for this subscription is discarded.
        _changedSubscriptions.AddOrUpdate(subscriptionFolderId.UniqueId,
            _ => PermissionApplyRequest.FullSubscription,
            (_, _) => PermissionApplyRequest.FullSubscription);
    }

    /// <inheritdoc />
    public void MarkFoldersChanged(FileSystemId subscriptionFolderId, IReadOnlyCollection<string> folderIds)
    {
        RecordAffectedSubtrees(subscriptionFolderId, folderIds);
    }

    private void RecordAffectedSubtrees(FileSystemId subscriptionFolderId, IReadOnlyCollection<string> incomingFolderIds)
    {
        // An empty set returns early, so a diff with no folder IDs creates no pending request.
        if (incomingFolderIds.Count == 0)
        {
            return;
        }

        _changedSubscriptions.AddOrUpdate(subscriptionFolderId.UniqueId,
            _ => PermissionApplyRequest.AffectedSubtrees(incomingFolderIds),
            (_, existing) => existing.MergeWith(incomingFolderIds));
    }

    /// <summary>
    /// The atomic remove means that if two callers race, only one receives the request; the other
    /// gets null.
    /// </summary>
    public PermissionApplyRequest? TakeChanged(FileSystemId subscriptionFolderId)
    {
        return _changedSubscriptions.TryRemove(subscriptionFolderId.UniqueId, out var request) ? request : null;
    }

    public void Dispose()
    {
        // Only the first call sees 0 and unsubscribes, so repeated or concurrent calls are
        // harmless.
        if (Interlocked.Exchange(ref _isDisposed, 1) != 0)
        {
            return;
        }

        _permissionsManager.PermissionsChanged -= OnPermissionsChanged;
    }

    /// <summary>
    /// A folder ID that appears in more than one list is collected once, because the ordinal set
    /// removes duplicates.
    /// </summary>
    private static HashSet<string> CollectFolderIds(PermissionsDiffResult diff)
    {
        return new HashSet<string>(diff.Added
            .Concat(diff.Removed)
            .Concat(diff.Changed)
            .Select(p => p.FolderId), StringComparer.Ordinal);
    }
}
