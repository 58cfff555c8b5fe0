/*
 * Keeps the tray icon and tooltip in step with application state. Events from login, connectivity,
 * system transitions, update checks, the attention manager, pending tasks and the job processor
 * all funnel into UpdateIcon. UpdateIcon picks one icon in fixed priority order: a required update
 * or a system transition freezes the icon, then attention incidents, then offline, then signed
 * out, then the pending-work summary. Each icon change is queued on the UI TaskScheduler captured
 * at construction, so events may arrive on any thread. Connect and Disconnect attach and detach
 * the task and job sources and show or hide the pending actions menu item.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Core.JobProcessor;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Service;
using Melvitia.Core;
using Melvitia.Common.Utilities.Net;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Utilities;
using Melvitia.Applications.Tray.Updates;
using Melvitia.Applications.Tray.Dialogs;
using Melvitia.Server.Core.Utils.LoggingInterfaces;
using Melvitia.Core.AttentionManager;
using Melvitia.Applications.Tray.SingleSignOn;

namespace Melvitia.Applications.Tray.Utilities
{
    internal class TrayIconManager
    {
        /// <summary>
        /// Summary of pending tasks plus job processor counts. CalculatePendingActionState fills it
        /// in, and SetPendingActionsIcon maps it to an icon.
        /// </summary>
        private enum PendingActionState
        {
            Normal,
            PendingActionsAllIdle,
            PendingActionsSomeRunningSomeIdle,
            PendingActionsAllRunning
        }

        private readonly ProcessIcon _trayIcon;
        private readonly ToolStripItem _viewPendingActionsListMenuItem;
        private IPendingTasksManager _pendingActionsManager;
        private IJobProcessor _jobProcessor;

        /// <summary>
        /// The icon and tooltip the tray had when this manager was built. It is restored whenever
        /// the manager is not connected.
        /// </summary>
        private readonly ProcessIcon.IconWithTooltip _originalIconAndTooltip;
        private PendingActionsDialog _pendingActionsDialog;
        private readonly ICoreLogger _iCoreLogger;
        private readonly TaskScheduler _uiContext;
        private readonly IReadOnlyUserSettings _userSettings;

        /// <summary>
        /// Written only by CalculatePendingActionState. It is read later inside the UI-thread
        /// lambda, which sees its value at the time that lambda runs.
        /// </summary>
        private PendingActionState _pendingActionState;
        private bool _connected;
        private bool _isSystemTransitioning;
        /// <summary>
        /// Null until SetUpdateStatus is first called. While it holds UpdateRequired, every
        /// UpdateIcon call returns early and the forced-update icon stays.
        /// </summary>
        private UpdateCheckResult? _updateStatus;
        private readonly ILoginManager _loginManager;
        private readonly IAttentionManager _attentionManager;

        public TrayIconManager(ProcessIcon trayIcon,
            ToolStripItem viewPendingActionsListMenuItem,
            ICoreLogger iCoreLogger,
            IReadOnlyUserSettings userSettings,
            ILoginManager loginManager,
            IAttentionManager attentionManager
            )
        {
            Check.IsNotNull(trayIcon, nameof(trayIcon));
            Check.IsNotNull(viewPendingActionsListMenuItem, nameof(viewPendingActionsListMenuItem));
            Check.IsNotNull(iCoreLogger, nameof(iCoreLogger));
            Check.IsNotNull(userSettings, nameof(userSettings));
            Check.IsNotNull(loginManager, nameof(loginManager));
            Check.IsNotNull(attentionManager, nameof(attentionManager));

            _connected = false;
            _trayIcon = trayIcon;
            _viewPendingActionsListMenuItem = viewPendingActionsListMenuItem;
            _originalIconAndTooltip = trayIcon.IconAndTooltip;
            _loginManager = loginManager;
            // Any change in sign-in state re-runs the full icon priority check, so the signed-out
            // icon can appear or clear.
            _loginManager.LoginStatusChanged += (_, args) => { UpdateIcon(); };

            //hide or disable until cometservice starts up
            viewPendingActionsListMenuItem.Visible = false;
            viewPendingActionsListMenuItem.Click += ViewPendingActionsListMenuItem_Click;
            _iCoreLogger = iCoreLogger;
            // FromCurrentSynchronizationContext throws when the calling thread has no
            // synchronization context. The constructor must therefore run on the UI thread, and
            // all later icon changes are posted back to that thread.
            _uiContext = TaskScheduler.FromCurrentSynchronizationContext();
            _userSettings = userSettings;
            _attentionManager = attentionManager;
        }

        public void Connect(IPendingTasksManager pendingActionsManager,
            IJobProcessor jobProcessor)
        {
            // _connected is set before the manager and job processor fields are assigned.
            // SetPendingActionsIcon returns early while connected with either field still null, so
            // a task event raised in between changes nothing.
            _connected = true;
            // Tasks that already exist get the property handler here; tasks added later get it
            // through PendingActionsManager_PendingTaskAdded.
            foreach (var task in pendingActionsManager.AllPendingTasks())
            {
                task.PropertyChanged += Task_PropertyChanged;
            }
            _pendingActionsManager = pendingActionsManager;
            _pendingActionsManager.PendingTaskAdded += PendingActionsManager_PendingTaskAdded;
            _pendingActionsManager.PendingTaskRemoved += PendingActionsManager_PendingTaskRemoved;
            _viewPendingActionsListMenuItem.Visible = true;

            _jobProcessor = jobProcessor;
            _jobProcessor.JobsChanged += JobProcessor_JobsChanged;
            _jobProcessor.JobEnded += JobProcessor_JobEnded;

            _attentionManager.AttentionStatusChanged += AttentionManagerStatusChanged;
        }

        public void Disconnect()
        {
            _connected = false;
            if (_pendingActionsManager != null)
            {
                _pendingActionsManager.PendingTaskAdded -= PendingActionsManager_PendingTaskAdded;
                _pendingActionsManager.PendingTaskRemoved -= PendingActionsManager_PendingTaskRemoved;
                _pendingActionsManager = null;
            }

            _viewPendingActionsListMenuItem.Visible = false;
            if (_jobProcessor != null)
            {
                _jobProcessor.JobsChanged -= JobProcessor_JobsChanged;
                _jobProcessor.JobEnded -= JobProcessor_JobEnded;
                _jobProcessor = null;
            }
            
            // The sources are already cleared and _connected is false at this point. Unless a
            // higher-priority icon applies, this restores the original icon and tooltip.
            UpdateIcon();
        }

        public void ConnectivityStateChanged(object sender, ConnectivityStateChangedEventArgs e)
        {
            UpdateIcon();
        }

        public void SystemTransition(object sender, SystemTransitionEventArgs e)
        {
            // A repeated notification of the same transition state is ignored, so the initializing
            // icon is not queued again.
            if (_isSystemTransitioning == e.IsTransitioning)
            {
                return;
            }

            _isSystemTransitioning = e.IsTransitioning;
            if (_isSystemTransitioning)
            {
                // While transitioning, ShouldSkipIconUpdate blocks UpdateIcon, so this
                // initializing icon and the event's tooltip stay. When the transition ends, the
                // UpdateIcon call below recomputes the real icon.
                Task.Factory.StartNew(() =>
                    {
                        _trayIcon.IconAndTooltip = new ProcessIcon.IconWithTooltip(
                            Resources.Tray_Icon___Initializing, e.Tooltip);
                    },
                    CancellationToken.None, TaskCreationOptions.None, _uiContext);
                return;
            }

            UpdateIcon();
        }

        public void SetUpdateStatus(UpdateCheckResult updateStatus)
        {
            _updateStatus = updateStatus;
            // Anything other than UpdateRequired falls through to UpdateIcon. A result that stops
            // being required therefore releases the forced icon.
            if (IsTrayUpdateRequired)
            {
                Task.Factory.StartNew(() => 
                    {
                       _trayIcon.IconAndTooltip = new ProcessIcon.IconWithTooltip(Resources.Tray_Icon___Forced, Resources.UpdateRequired); 
                    },
                    CancellationToken.None, TaskCreationOptions.None, _uiContext);
                return;
            }

            UpdateIcon();
        }

        /// <summary>
        /// Detaches the property handler from each removed task so those tasks no longer drive icon
        /// refreshes.
        /// </summary>
        private void PendingActionsManager_PendingTaskRemoved(object sender, PendingTasksEventArgs e)
        {
            foreach (var task in e.Tasks)
            {
                task.PropertyChanged -= Task_PropertyChanged;
            }

            UpdateIcon();
        }

        private void PendingActionsManager_PendingTaskAdded(object sender, PendingTasksEventArgs e)
        {
            foreach (var task in e.Tasks)
            {
                task.PropertyChanged += Task_PropertyChanged;
            }

            UpdateIcon();
        }

        private void Task_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIcon();
        }

        private void JobProcessor_JobsChanged(object sender, EventArgs e)
        {
            UpdateIcon();
        }

        private void JobProcessor_JobEnded(object sender, JobEventArgs e)
        {
            UpdateIcon();
        }

        private void AttentionManagerStatusChanged(object sender, EventArgs e)
        {
            UpdateIcon();
        }

        public void LaunchPendingActionsDialog()
        {
            // Only one dialog exists at a time. The Closed handler clears the field, so the next
            // call creates a new dialog instead of reusing a closed window.
            if (_pendingActionsDialog == null)
            {
                _pendingActionsDialog = new PendingActionsDialog(_pendingActionsManager, _iCoreLogger);
                // EnableModelessKeyboardInterop lets this WPF window receive keyboard input while
                // the message loop belongs to Windows Forms.
                WpfWinformsInterop.SetupWpfWindowToHostInWinforms(_pendingActionsDialog);
                ElementHost.EnableModelessKeyboardInterop(_pendingActionsDialog);

                _pendingActionsDialog.Show();
                _pendingActionsDialog.Closed += (s, args) =>
                {
                    _pendingActionsDialog = null;
                };
            }
            else
            {
                // A minimized window is restored first so that Activate actually brings it into
                // view.
                if (_pendingActionsDialog.WindowState == WindowState.Minimized)
                {
                    _pendingActionsDialog.WindowState = WindowState.Normal;
                }

                _pendingActionsDialog.Activate();
            }
        }

        private void ViewPendingActionsListMenuItem_Click(object sender, EventArgs e)
        {
            LaunchPendingActionsDialog();
        }

        private bool IsTrayUpdateRequired =>
            _updateStatus.HasValue && _updateStatus.Value == UpdateCheckResult.UpdateRequired;

        private void UpdateIcon()
        {
            if (ShouldSkipIconUpdate())
            {
                return;
            }

            // Short-circuit evaluation sets the priority. Each Try method queues its icon and
            // returns true when its condition holds, which stops the chain. Example: when offline
            // with an attention incident, only the alert icon is shown.
            if (TrySetAttentionIcon() || TrySetOfflineIcon() || TrySetSignedOutIcon())
            {
                return;
            }

            SetPendingActionsIcon();
        }

        private bool ShouldSkipIconUpdate()
        {
            return IsTrayUpdateRequired || _isSystemTransitioning;
        }

        private bool TrySetAttentionIcon()
        {
            // GetAttentionIncidents is checked on the calling thread. Only the icon assignment is
            // deferred to the UI thread.
            if (!_attentionManager.GetAttentionIncidents().Any())
            {
                return false;
            }

            Task.Factory.StartNew(
                () =>
                {
                    _trayIcon.IconAndTooltip = new ProcessIcon.IconWithTooltip(
                        Resources.Tray_Icon___Alert, Resources.HomeScreenAttentionNeeded);
                },
                CancellationToken.None, TaskCreationOptions.None, _uiContext);
            return true;
        }

        private bool TrySetOfflineIcon()
        {
            if (_userSettings.ConnectivityState != ConnectivityState.Offline)
            {
                return false;
            }

            Task.Factory.StartNew(() =>
                {
                    // IsForcedOffline is read when the UI task runs, not when the offline check
                    // passed. It picks between the forced and plain offline icon and tooltip.
                    var icon = _userSettings.IsForcedOffline
                        ? Resources.Tray_Icon___Offline___Forced
                        : Resources.Tray_Icon___Offline;
                    var tooltip = _userSettings.IsForcedOffline
                        ? Resources.TrayOfflineIconTooltipForced
                        : Resources.TrayOfflineIconTooltip;
                    _trayIcon.IconAndTooltip = new ProcessIcon.IconWithTooltip(icon, tooltip);
                },
                CancellationToken.None, TaskCreationOptions.None, _uiContext);
            return true;
        }

        private bool TrySetSignedOutIcon()
        {
            if (_loginManager.IsAuthenticated())
            {
                return false;
            }

            Task.Factory.StartNew(() =>
                {
                    var icon = Resources.Tray_Icon___Offline;
                    var tooltip = Resources.TraySignedOutTooltip;
                    _trayIcon.IconAndTooltip = new ProcessIcon.IconWithTooltip(icon, tooltip);
                },
                CancellationToken.None, TaskCreationOptions.None, _uiContext);
            return true;
        }

        private void SetPendingActionsIcon()
        {
            // Connected but not yet fully wired, as during Connect; the icon is left unchanged.
            if (_connected && (_pendingActionsManager == null || _jobProcessor == null))
            {
                return;
            }

            // When disconnected, the state is not recalculated, and the lambda below restores the
            // original icon instead.
            if (_connected)
            {
                CalculatePendingActionState();
            }

            Task.Factory.StartNew(() =>
                {
                    if (!_connected)
                    {
                        _trayIcon.IconAndTooltip = _originalIconAndTooltip;
                        return;
                    }

                    ProcessIcon.IconWithTooltip iconAndTooltip;
                    // Both idle states show the alert icon with the failed-task tooltip. Only the
                    // all-running case shows the in-progress icon, and Normal uses the plain icon
                    // with the one-argument constructor.
                    switch (_pendingActionState)
                    {
                        case PendingActionState.Normal:
                            iconAndTooltip = new ProcessIcon.IconWithTooltip(Resources.Tray_Icon);
                            break;
                        case PendingActionState.PendingActionsAllIdle:
                            iconAndTooltip = new ProcessIcon.IconWithTooltip(
                                Resources.Tray_Icon___Alert, Resources.FailedPendingTaskTooltip);
                            break;
                        case PendingActionState.PendingActionsAllRunning:
                            iconAndTooltip = new ProcessIcon.IconWithTooltip(
                                Resources.Tray_Icon___In_Progress___CFApi, Resources.WorkingTooltip);
                            break;
                        case PendingActionState.PendingActionsSomeRunningSomeIdle:
                            iconAndTooltip = new ProcessIcon.IconWithTooltip(
                                Resources.Tray_Icon___Alert, Resources.FailedPendingTaskTooltip);
                            break;
                        default:
                            iconAndTooltip = new ProcessIcon.IconWithTooltip(Resources.Tray_Icon);
                            break;
                    }

                    _trayIcon.IconAndTooltip = iconAndTooltip;
                },
                CancellationToken.None, TaskCreationOptions.None, _uiContext);
        }

        private void CalculatePendingActionState()
        {
            var pendingRunning = 0;
            var pendingIdle = 0;
            // ToArray takes a snapshot of the pending tasks before counting. Task states other
            // than the four listed are not counted either way.
            foreach (var pendingTask in _pendingActionsManager.AllPendingTasks().ToArray())
            {
                switch (pendingTask.State)
                {
                    case TaskState.Failed:
                    case TaskState.Pending:
                        pendingIdle++;
                        break;
                    case TaskState.Running:
                    case TaskState.Scheduled:
                        pendingRunning++;
                        break;
                }
            }

            // Running jobs count as running work, and jobs that failed with error severity count
            // as idle work, alongside the pending tasks.
            pendingRunning += _jobProcessor.JobRunningCount;
            pendingIdle += _jobProcessor.JobFailedWithSeverityErrorCount;

            // Example: two Running tasks, no idle tasks, and one job failed with error severity
            // gives running 2 and idle 1, so SomeRunningSomeIdle is chosen. With no tasks and no
            // jobs, both counts are 0, which gives Normal.
            _pendingActionState = (pendingRunning + pendingIdle == 0)
                ? PendingActionState.Normal
                : ((pendingRunning > 0 && pendingIdle > 0)
                    ? PendingActionState.PendingActionsSomeRunningSomeIdle
                    : ((pendingRunning > 0 && pendingIdle == 0)
                        ? PendingActionState.PendingActionsAllRunning
                        : ((pendingRunning == 0 && pendingIdle > 0)
                            ? PendingActionState.PendingActionsAllIdle
                            : PendingActionState.Normal)));
        }
    }
}
