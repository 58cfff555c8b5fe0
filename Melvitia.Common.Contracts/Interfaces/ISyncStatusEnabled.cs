using System;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISyncStatusEnabled
{
    event EventHandler<EventArgs> SyncEnabledChanged;

    bool IsSyncEnabled();

    SyncStatusReason GetSyncStatus();
}
