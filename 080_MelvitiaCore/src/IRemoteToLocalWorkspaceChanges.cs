/*
 * Four events raised around remote changes reaching the workspace: a diff refresh request, sync
 * completion, changes applied to disk, and remote sync activity.
 */
using Melvitia.Core.ActivityLogger;
using Melvitia.Core.Notifications;
using System;

namespace Melvitia.Core
{
    internal interface IRemoteToLocalWorkspaceChanges
    {
        event EventHandler<DiffRefreshNeededEventArgs> DiffRefreshNeeded;
        event Action<SyncCompleted> SyncCompleted;
        event Action<RemoteChangesAppliedToDisk> RemoteChangesAppliedToDisk;
        event Action<RemoteSyncActivity> RemoteSyncActivityOccurred;
    }
}
