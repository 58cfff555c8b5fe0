/*
 * Connects the home screen to legacy pending tasks. Initialize takes the pending tasks manager and
 * a tray icon manager. The other members list the legacy data source instances and the pending
 * tasks, raise events when tasks are added or removed, and open the pending actions dialog.
 */
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.PendingTasks;
using System;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.LegacyConnectorDisplay
{
    internal interface ILegacyPendingActionsBridge
    {
        void Initialize(IPendingTasksManager pendingTasksManager, TrayIconManager pendingActionsListTrayIconMonitor);
        IEnumerable<ILegacyDataSourceInstance> GetLegacyDataSourceInstances();
        IEnumerable<ILegacyPendingTaskWrapper> AllPendingTasks();
        event EventHandler<PendingTasksEventArgs> LegacyPendingTaskAdded;
        event EventHandler<PendingTasksEventArgs> LegacyPendingTaskRemoved;
        void LaunchPendingActionsDialog();
    }
}
