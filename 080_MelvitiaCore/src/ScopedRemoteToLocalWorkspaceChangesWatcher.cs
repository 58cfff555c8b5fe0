/*
 * Bridges one scope's remote-to-local workspace change events to a shared publisher. The
 * constructor attaches four handlers to the scoped source. Each handler re-fires the same payload
 * through the publisher. Dispose detaches the same four handlers, which stops this scope's events
 * from reaching the shared publisher.
 */
using System;
using Melvitia.Core;
using Melvitia.Core.ActivityLogger;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Notifications;

namespace Melvitia.Core
{
    internal sealed class ScopedRemoteToLocalWorkspaceChangesWatcher : ICreateOnScopeCreatedDependencies, IDisposable
    {
        private readonly IAllRemoteToLocalWorkspaceChangesPublisher _allRemoteToLocalWorkspaceChangesPublisher;
        private readonly IRemoteToLocalWorkspaceChanges _remoteToLocalWorkspaceChanges;

        public ScopedRemoteToLocalWorkspaceChangesWatcher(
            IRemoteToLocalWorkspaceChanges remoteToLocalWorkspaceChanges,
            IAllRemoteToLocalWorkspaceChangesPublisher allRemoteToLocalWorkspaceChangesPublisher)
        {
            // Both arguments are checked before any handler is attached, so a null argument fails
            // construction with nothing subscribed.
            _allRemoteToLocalWorkspaceChangesPublisher = allRemoteToLocalWorkspaceChangesPublisher ?? throw new ArgumentNullException(nameof(allRemoteToLocalWorkspaceChangesPublisher));
            _remoteToLocalWorkspaceChanges = remoteToLocalWorkspaceChanges ?? throw new ArgumentNullException(nameof(remoteToLocalWorkspaceChanges));

            _remoteToLocalWorkspaceChanges.DiffRefreshNeeded += OnDiffRefreshNeeded;
            _remoteToLocalWorkspaceChanges.SyncCompleted += OnSyncCompleted;
            _remoteToLocalWorkspaceChanges.RemoteChangesAppliedToDisk += OnRemoteChangesAppliedToDisk;
            _remoteToLocalWorkspaceChanges.RemoteSyncActivityOccurred += OnRemoteSyncActivityOccurred;
        }

        private void OnSyncCompleted(SyncCompleted syncCompleted)
            => _allRemoteToLocalWorkspaceChangesPublisher.FireSyncCompleted(syncCompleted);

        /// <summary>
        /// The sender is passed through unchanged, so publisher listeners see the sender the scoped
        /// source supplied rather than this watcher.
        /// </summary>
        private void OnDiffRefreshNeeded(object sender, DiffRefreshNeededEventArgs e)
            => _allRemoteToLocalWorkspaceChangesPublisher.FireDiffRefreshNeeded(sender, e);

        private void OnRemoteChangesAppliedToDisk(RemoteChangesAppliedToDisk notification)
            => _allRemoteToLocalWorkspaceChangesPublisher.FireRemoteChangesAppliedToDisk(notification);

        private void OnRemoteSyncActivityOccurred(RemoteSyncActivity activity)
            => _allRemoteToLocalWorkspaceChangesPublisher.FireRemoteSyncActivityOccurred(activity);

        /// <summary>
        /// Must mirror the constructor exactly. A handler attached there but not removed here would
        /// keep forwarding after disposal, and it would keep this watcher reachable from the
        /// source.
        /// </summary>
        public void Dispose()
        {
            _remoteToLocalWorkspaceChanges.DiffRefreshNeeded -= OnDiffRefreshNeeded;
            _remoteToLocalWorkspaceChanges.SyncCompleted -= OnSyncCompleted;
            _remoteToLocalWorkspaceChanges.RemoteChangesAppliedToDisk -= OnRemoteChangesAppliedToDisk;
            _remoteToLocalWorkspaceChanges.RemoteSyncActivityOccurred -= OnRemoteSyncActivityOccurred;
        }
    }
}
