/*
 * Adapts a legacy pending-tasks manager and tray icon monitor for the home screen. Events and task
 * lists are forwarded to the manager, each task is wrapped, and the dialog launch goes to the
 * monitor. Initialize must run once before any of those members are used. Only
 * GetLegacyDataSourceInstances works beforehand, through the services bridge given at
 * construction.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.PendingTasks;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.LegacyConnectorDisplay
{
    internal sealed class LegacyPendingActionsBridge : ILegacyPendingActionsBridge
    {
        #region Class Variables
        private readonly IMelvitiaServicesBridge _melvitiaServicesBridge;
        private bool _isInitialized;
        private IPendingTasksManager _pendingTasksManager;
        private TrayIconManager _pendingActionsListTrayIconMonitor;
        #endregion

        #region Class Constructors
        public LegacyPendingActionsBridge(IMelvitiaServicesBridge melvitiaServicesBridge)
        {
            _melvitiaServicesBridge = melvitiaServicesBridge ?? throw new ArgumentNullException(nameof(melvitiaServicesBridge));
        }
        #endregion

        #region ILegacyPendingActionsBridge Members
        /// <summary>
        /// The event accessors forward straight to the manager, so subscribing or unsubscribing
        /// before Initialize throws through PendingTasksManager.
        /// </summary>
        public event EventHandler<PendingTasksEventArgs> LegacyPendingTaskAdded
        {
            add => PendingTasksManager.PendingTaskAdded += value;
            remove => PendingTasksManager.PendingTaskAdded -= value;
        }

        public event EventHandler<PendingTasksEventArgs> LegacyPendingTaskRemoved
        {
            add => PendingTasksManager.PendingTaskRemoved += value;
            remove => PendingTasksManager.PendingTaskRemoved -= value;
        }

        public void Initialize(IPendingTasksManager pendingTasksManager, TrayIconManager pendingActionsListTrayIconMonitor)
        {
            // The check on the flag rejects a second Initialize call.
            Check.IsFalse(_isInitialized, nameof(_isInitialized));
            _isInitialized = true;
            _pendingTasksManager = pendingTasksManager;
            _pendingActionsListTrayIconMonitor = pendingActionsListTrayIconMonitor;
        }

        public IEnumerable<ILegacyPendingTaskWrapper> AllPendingTasks()
        {
            // Deferred: a new wrapper is created for each task every time the result is
            // enumerated.
            return PendingTasksManager.AllPendingTasks().Select(x => new LegacyPendingTaskWrapper(x));
        }

        public void LaunchPendingActionsDialog()
        {
            PendingActionsListTrayIconMonitor.LaunchPendingActionsDialog();
        }

        public IEnumerable<ILegacyDataSourceInstance> GetLegacyDataSourceInstances()
        {
            return _melvitiaServicesBridge.GetLegacyDataSourceInstances();
        }

        /// <summary>
        /// Throws when Initialize has not run or was given null; every manager-dependent member
        /// reads through this.
        /// </summary>
        private IPendingTasksManager PendingTasksManager => ExceptionUtils.GetNonNullOrThrow(_pendingTasksManager, nameof(_pendingTasksManager));

        private TrayIconManager PendingActionsListTrayIconMonitor => ExceptionUtils.GetNonNullOrThrow(_pendingActionsListTrayIconMonitor, nameof(_pendingActionsListTrayIconMonitor));
        #endregion
    }
}
