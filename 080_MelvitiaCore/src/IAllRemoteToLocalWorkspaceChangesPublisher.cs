/*
 * Raising side of IRemoteToLocalWorkspaceChanges. Each Fire method takes the argument types of one
 * of that interface's four events, so code outside the class that declares the events can raise
 * them.
 */
using Melvitia.Core.ActivityLogger;
using Melvitia.Core.Notifications;

namespace Melvitia.Core
{
    internal interface IAllRemoteToLocalWorkspaceChangesPublisher
    {
        void FireDiffRefreshNeeded(object source, DiffRefreshNeededEventArgs diffRefreshNeededEventArgs);
        void FireSyncCompleted(SyncCompleted syncCompleted);
        void FireRemoteChangesAppliedToDisk(RemoteChangesAppliedToDisk notification);
        void FireRemoteSyncActivityOccurred(RemoteSyncActivity activity);
    }
}
