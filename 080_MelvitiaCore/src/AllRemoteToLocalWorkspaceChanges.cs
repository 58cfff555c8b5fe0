/*
 * Acts as one hub for remote-to-local sync notifications: the same object exposes four events to
 * subscribers and four Fire methods to publishers, each raising its matching event. Raising an
 * event with no subscribers does nothing because each Fire uses a null-conditional invoke.
 * Handlers run synchronously on the caller's thread, in subscription order.
 */
using System;
using Melvitia.Core.ActivityLogger;
using Melvitia.Core.Notifications;

namespace Melvitia.Core
{
    internal class AllRemoteToLocalWorkspaceChanges : IAllRemoteToLocalWorkspaceChanges, IAllRemoteToLocalWorkspaceChangesPublisher
    {
        public event EventHandler<DiffRefreshNeededEventArgs>? DiffRefreshNeeded;
        public event Action<SyncCompleted>? SyncCompleted;
        public event Action<RemoteChangesAppliedToDisk>? RemoteChangesAppliedToDisk;
        public event Action<RemoteSyncActivity>? RemoteSyncActivityOccurred;

        /// <summary>
        /// Only this event passes a sender; the other three are plain Action events carrying just
        /// their payload.
        /// </summary>
        public void FireDiffRefreshNeeded(object source, DiffRefreshNeededEventArgs diffRefreshNeededEventArgs) => DiffRefreshNeeded?.Invoke(source, diffRefreshNeededEventArgs);

        public void FireSyncCompleted(SyncCompleted syncCompleted) => SyncCompleted?.Invoke(syncCompleted);

        public void FireRemoteChangesAppliedToDisk(RemoteChangesAppliedToDisk notification) => RemoteChangesAppliedToDisk?.Invoke(notification);

        public void FireRemoteSyncActivityOccurred(RemoteSyncActivity activity)=>RemoteSyncActivityOccurred?.Invoke(activity);
    }
}
