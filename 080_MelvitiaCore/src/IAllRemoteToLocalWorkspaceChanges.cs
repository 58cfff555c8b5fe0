using System;
using Melvitia.Core.ActivityLogger;
using Melvitia.Core.Notifications;

namespace Melvitia.Core
{
    /// <summary>The events raised as cloud changes are applied to the workspaces.</summary>
    internal interface IAllRemoteToLocalWorkspaceChanges
    {
        event EventHandler<DiffRefreshNeededEventArgs>? DiffRefreshNeeded;

        event Action<SyncCompleted>? SyncCompleted;

        event Action<RemoteChangesAppliedToDisk>? RemoteChangesAppliedToDisk;

        event Action<RemoteSyncActivity>? RemoteSyncActivityOccurred;
    }
}
