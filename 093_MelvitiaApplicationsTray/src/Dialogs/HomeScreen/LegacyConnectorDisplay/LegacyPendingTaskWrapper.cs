/*
 * Exposes a legacy pending task's data source ID, state and error message through
 * ILegacyPendingTaskWrapper.
 */
using Melvitia.Server.Core.PendingTasks;
using System;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.LegacyConnectorDisplay
{

    internal class LegacyPendingTaskWrapper : ILegacyPendingTaskWrapper
    {
        #region Class Variables
        private readonly PendingTask _pendingTask;
        #endregion

        #region Class Constructors
        public LegacyPendingTaskWrapper(PendingTask pendingTask)
        {
            // There is no null check: every property reads through to the task, so a null task
            // fails only when a property is read.
            _pendingTask = pendingTask;
        }
        #endregion

        #region ILegacyPendingTaskWrapper members
        public Guid DataSourceId => _pendingTask.DataSourceId;

        public TaskState State => _pendingTask.State;

        public string ErrorMessage => _pendingTask.ErrorMessage;
        #endregion
    }
}
