/*
 * Counts the legacy pending tasks that belong to one data source and exposes them for binding as a
 * normal count and an error count. The counts are computed in the constructor and recomputed from
 * the full task list each time the bridge reports a task added or removed. It also exposes a
 * learn-more command and a command that opens the pending actions dialog.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.LegacyConnectorDisplay
{
    internal class LegacyConnectorDisplayViewModel : NotifyPropertyChangedBase, IAnalyzableViewModel
    {
        #region Private

        private readonly ILegacyPendingActionsBridge _legacyPendingActionsBridge;
        private readonly ILegacyDataSourceInstance _dataSourceInstance;

        private int _taskCount;
        private int _errorCount;

        #endregion

        #region Internals

        internal LegacyConnectorDisplayViewModel(ILegacyPendingActionsBridge legacyPendingActionsBridge,
            ILegacyDataSourceInstance dataSourceInstance,
            IShowUrlCommandFactory showUrlCommandFactory)
        {
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));

            _legacyPendingActionsBridge = legacyPendingActionsBridge;
            _dataSourceInstance = dataSourceInstance;

            legacyPendingActionsBridge.LegacyPendingTaskAdded += PendingTasks_ListChanged;
            legacyPendingActionsBridge.LegacyPendingTaskRemoved += PendingTasks_ListChanged;

            LearnMoreCommand = showUrlCommandFactory.Create("https://help.vendor.example/view/CONNECT/{0}/?guid=Home_Screen_And_Menu_Options");
            LaunchPendingActionsDialogCommand = new LaunchPendingActionsDialogCommand(legacyPendingActionsBridge);

            // Sets the initial counts so the view is correct before any add or remove event
            // arrives.
            UpdatePendingTaskCounts();
        }

        #endregion

        #region Public

        public event System.EventHandler<CommandInfoEventArgs> CommandExecuting = (sender, args) => { };

        public int TaskCount
        {
            get
            {
                return _taskCount;
            }
            set
            {
                _taskCount = value;
                // Raises a change on every set, even when the value has not changed.
                InvokePropertyChangedEvent(nameof(TaskCount));
            }
        }

        public int ErrorCount
        {
            get
            {
                return _errorCount;
            }
            set
            {
                _errorCount = value;
                InvokePropertyChangedEvent(nameof(ErrorCount));
            }
        }

        public ICommand LearnMoreCommand { get; }

        public ICommand LaunchPendingActionsDialogCommand { get; }

        #endregion

        #region Private Methods

        private (int TotalCount, int ErrorCount) GetTotalAndErrorCount()
        {
            var pendingTasks = _legacyPendingActionsBridge.AllPendingTasks();

            // Tasks of other data sources are left out of both counts.
            var totalLocalPendingTasks = pendingTasks.Count(x => x.DataSourceId == _dataSourceInstance.Id);

            // Old D2C tasks may not have state - and may have an error message....those are errors.
            var localPendingTaskErrorCount = pendingTasks.Count(x => x.DataSourceId == _dataSourceInstance.Id
                                                                        && (x.State == TaskState.Failed || !string.IsNullOrEmpty(x.ErrorMessage)));
            return (TotalCount: totalLocalPendingTasks, ErrorCount: localPendingTaskErrorCount);
        }

        private void UpdatePendingTaskCounts()
        {
            var (totalCount, errorCount) = GetTotalAndErrorCount();

            // Errors are subtracted so that each task is counted once. For example, 5 tasks for
            // this source, 2 of them failed or carrying an error message, give TaskCount 3 and
            // ErrorCount 2.
            TaskCount = totalCount - errorCount;
            ErrorCount = errorCount;
        }

        private void PendingTasks_ListChanged(object sender, PendingTasksEventArgs e)
        {
            // The event arguments are unused, since any change triggers a full recount.
            UpdatePendingTaskCounts();
        }

        #endregion
    }
}
