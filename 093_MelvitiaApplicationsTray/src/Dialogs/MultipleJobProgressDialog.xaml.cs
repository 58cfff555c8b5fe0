using System;
using System.Windows;
using System.Windows.Shell;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using Autodesk.Common.Windows.Imaging;
using Autodesk.Common.Windows.Win32.NativeHelpers;
using Melvitia.Applications.Tray.ViewModels;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Server.Core.Utils;
using DesktopConnector.Applications.Tray.Utilities;
using Melvitia.Common.Utilities;

namespace Melvitia.Applications.Tray.Dialogs
{
    /// <summary>
    /// Interaction logic for MultipleJobProgressDialog.xaml
    /// </summary>
    public partial class MultipleJobProgressDialog
    {
        private readonly TaskScheduler _uiContext;
        private readonly MultipleJobProgressDialogViewModel _viewModel = new MultipleJobProgressDialogViewModel();
        private bool _isSizing;
        private bool _wasWindowManuallyMoved;
        private bool _isMinimized;
        private ProcessIcon _processIcon;

        public MultipleJobProgressDialog()
        {
            InitializeComponent();
            // Captures the UI thread's scheduler; the dialog must be constructed on the UI thread,
            // and every Task.Factory.StartNew below uses it to get back onto that thread.
            _uiContext = TaskScheduler.FromCurrentSynchronizationContext();
            DataContext = _viewModel;
            AutoClose = true;
            AnchorToBottomRightOfDesktop = true;
            // Showing the progress window does not take focus from the window the user is working
            // in.
            ShowActivated = false;
            Closing += MultiJobProgressDialog_Closing;

            TaskbarItemInfo = new TaskbarItemInfo();
            TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Indeterminate;
            // Add a progress bar to the taskbar icon
            ContentRendered += MultiJobProgressDialog_ContentRendered;
            SizeChanged += MultiJobProgressDialog_SizeChanged;
            LocationChanged += MultiJobProgressDialog_LocationChanged;
            StateChanged += MultiJobProgressDialog_StateChanged;
            // The view model calls this when its last job finishes, to hide the window.
            _viewModel.LastJobFinishedAction = LastJobFinishedAction;
        }

        public bool AutoClose { get; set; }

        public bool AnchorToBottomRightOfDesktop { get; set; }

        public void SetModalWorkflow()
        {
            AnchorToBottomRightOfDesktop = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            // The handle only exists once the window is loaded, so the close button is hidden
            // there; a modal run cannot be dismissed while its job runs.
            Loaded += (sender, args) => { Autodesk.Common.Windows.Win32.NativeHelpers.Windows.HideCloseButton(new WindowInteropHelper(this).Handle); };
        }

        public Task ForceCloseAsync()
        {
            // Sets AutoClose before closing, so the Closing handler lets the window close unless
            // jobs remain.
            return Task.Factory.StartNew(() => {
                AutoClose = true;
                Close();
            }, CancellationToken.None, TaskCreationOptions.None, _uiContext);
        }

        public void ConnectToProcessIcon(ProcessIcon processIcon)
        {
            if (processIcon == null)
            {
                throw new ArgumentNullException(nameof(processIcon));
            }
            _processIcon = processIcon;
            _processIcon.IconDoubleClicked += ProcessIcon_IconClicked;
        }

        public async Task MonitorModalJob(Task job, CancellationTokenSource cancellationToken, object jobId, string groupName, Icon groupIcon, string jobDetails, string title)
        {
            if (title != null)
            {
                Title = title;
            }
            SizeToContent = SizeToContent.WidthAndHeight;
            // Tasks passed in still in the Created state are started here; tasks already running
            // are just monitored.
            if (job.Status == TaskStatus.Created)
            {
                job.Start();
            }
            BitmapSource icon = groupIcon.IconToBitmapSource();
            Icon = icon;
            await _viewModel.MonitorJobAsync(job, cancellationToken, jobId, groupName, icon, jobDetails, false);
            // Close runs after the job ends; Closing may still cancel and minimize if other jobs
            // remain.
            Close();
        }

        public Task MonitorJobAsync(Task job, CancellationTokenSource cancellationToken, object jobId, string groupName, Icon groupIcon, string jobDetails, bool isOnDemand)
        {
            // The work is scheduled on the UI thread, so callers may call this from any thread.
            // Unwrap makes the returned task finish when the async body finishes, not at its first
            // await.
            return Task.Factory.StartNew(async () =>
            {
                BitmapSource icon = groupIcon.IconToBitmapSource();
                SizeToContent = SizeToContent.WidthAndHeight;
                // A window the user hid is shown again for regular jobs but stays hidden for
                // on-demand jobs; those are brought up by double-clicking the process icon.
                if (Visibility == Visibility.Visible || ((Visibility == Visibility.Hidden || Visibility == Visibility.Collapsed) && !isOnDemand))
                {
                    Show();
                }
                var monitorTask = _viewModel.MonitorJobAsync(job, cancellationToken, jobId, groupName, icon, jobDetails, isOnDemand);
                Icon = _viewModel.GetGroupIcon();
                await monitorTask;
                
                if (!_viewModel.HasJobsRemaining)
                {
                    if (AutoClose)
                    {
                        Close();
                    }
                    else
                    {
                        // With AutoClose off the window is only hidden, so the same instance is
                        // reused for later jobs.
                        Hide();
                        // If the user started a job and closed the dialog before it completed, reset the flag because it's a new dialog.
                        _wasWindowManuallyMoved = false;
                    }
                }
                else
                {
                    Icon = _viewModel.GetGroupIcon();
                }
            }, CancellationToken.None, TaskCreationOptions.None, _uiContext).Unwrap();
        }

        public void UpdateJobProgress(object jobId, int progress)
        {
            ExecuteOnGuiThread(() =>
                {
                    // The view model turns one job's progress into the combined taskbar progress
                    // state and value.
                    var (progressState, progressValue) = _viewModel.UpdateJobProgress(jobId, progress);

                    TaskbarItemInfo.ProgressState = progressState;
                    TaskbarItemInfo.ProgressValue = progressValue;
                    UpdateLayout();
                }
            );
        }

        public void SetJobStepDescription(string jobId, string stepDescription)
        {
            ExecuteOnGuiThread(() => { _viewModel.SetJobStepDescription(jobId, stepDescription); });
        }

        public void SetJobThumbnail(string jobId, Icon icon, Task<Bitmap> getThumbnailTask)
        {
            // The icon is converted on the calling thread, before the work moves to the UI thread.
            BitmapSource iconSource = icon.IconToBitmapSource();

            // The async lambda becomes async void: the first await returns control to the
            // scheduled task. Errors are therefore caught and logged inside the lambda.
            ExecuteOnGuiThread(async () =>
            {
                // The plain icon is shown first and replaced once the thumbnail task gives a
                // bitmap; a null bitmap keeps the icon.
                _viewModel.SetJobThumbnail(jobId, iconSource);

                try
                {
                    using (var bitmap = (await getThumbnailTask))
                    {
                        if (bitmap != null)
                        {
                            BitmapSource bitmapSource = bitmap.ToBitmapSource();
                            _viewModel.SetJobThumbnail(jobId, bitmapSource);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string message = "Exception during SetJobThumbnail: " + ex.Message;
                    Logging.Logger?.Log(Autodesk.Common.Logging.LogType.Exception,
                        Tags.Ux,
                        null,
                        ex,
                        message);
                }
            });
        }

        private void LastJobFinishedAction()
        {
            // Manual sizing stops the empty window from shrinking to nothing after its last job is
            // gone.
            SizeToContent = SizeToContent.Manual;
            Hide();
        }

        /// <summary>
        /// When AutoClose is true, close is allowed only once no jobs remain. When AutoClose is
        /// false, close is never allowed. Every refused close minimizes the window instead.
        /// </summary>
        private void MultiJobProgressDialog_Closing(object sender, CancelEventArgs e)
        {
            bool cancelCloseEvent = false;

            if (AutoClose)
            {
                if (_viewModel.HasJobsRemaining)
                {
                    cancelCloseEvent = true;
                }
            }
            else
            {
                // the window isn't auto-closing, only minimize it when the user clicks the x in the top-right
                // corner, not the "close" button.
                cancelCloseEvent = true;
            }

            if (cancelCloseEvent)
            {
                WindowState = WindowState.Minimized;
                e.Cancel = true;
            }
        }

        private async void MultiJobProgressDialog_StateChanged(object sender, System.EventArgs e)
        {
            // Tracked so the LocationChanged events raised while minimizing don't count as a
            // manual move.
            _isMinimized = WindowState == WindowState.Minimized;
            if (WindowState == WindowState.Minimized)
            {
                return; //Resize will be handled on restore
            }
            // A short dummy job goes through the view model after restore, so its item list
            // changes and the layout is worked out again before the window is placed.
            var dummyTask = Task.Run(() => { Thread.Sleep(20); });
            await _viewModel.MonitorJobAsync(dummyTask, new CancellationTokenSource(), Guid.NewGuid(), "", null, "", false);
            if (_wasWindowManuallyMoved == false)
            {
                PositionWindowAboveTrayIcons();
            }
        }

        private void MultiJobProgressDialog_LocationChanged(object sender, System.EventArgs e)
        {
            //If the user has dragged the window to a different position, we don't want to reposition it unless a job is added or completed;
            //when these happen, we won't update the window position if the user has moved it manually.
            if (!_isSizing && !_isMinimized)
            {
                _wasWindowManuallyMoved = true;
            }
        }

        private void MultiJobProgressDialog_ContentRendered(object sender, System.EventArgs e)
        {
            PositionWindowAboveTrayIcons();
        }

        private void MultiJobProgressDialog_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                return; //Resize will be handled on restore
            }
            if (_wasWindowManuallyMoved) //If the user has dragged the window to a different position, we don't want to reposition it.
            {
                return;
            }
            // Brackets the reposition so the LocationChanged it raises does not mark the window as
            // moved by hand.
            _isSizing = true;
            UpdateLayout();
            PositionWindowAboveTrayIcons();
            _isSizing = false;
        }

        private void ProcessIcon_IconClicked(object sender, System.EventArgs e)
        {
            Logging.Logger?.Log(Autodesk.Common.Logging.LogType.Usage,
                Tags.Ux,
                null,
                "Process icon clicked, activating progress dialog on UI thread.");
            // Dispatch to the task scheduler for the UI thread to ensure the dialog gets updated corrected.
            Task.Factory.StartNew(() =>
            {
                if (_viewModel.HasOnDemandJobsRemaining)
                {
                    _viewModel.ActivateOnDemandJobs();

                    if (Visibility == Visibility.Hidden || Visibility == Visibility.Collapsed)
                    {
                        Show();
                        Activate();
                    }
                    Icon = _viewModel.GetGroupIcon();

                }
            }, CancellationToken.None, TaskCreationOptions.None, _uiContext);
        }

        private void ExecuteOnGuiThread(Action action)
        {
            Task.Factory.StartNew(() => { action(); }, CancellationToken.None, TaskCreationOptions.None, _uiContext);
        }

        // Position this window just above system notification area (near bottom-right of work area of desktop screen).
        // If we don't reposition, the window will start at the upper-left corner of the virtual desktop (taking
        // into account all monitors, not just the primary one).  This is why it shows up in the middle of the 
        // primary monitor when run for the 1st time, since the primary monitor is the right-most monitor.
        private void PositionWindowAboveTrayIcons()
        {
            // The scrollbar is shown only when the item list is taller than the scroll viewer's
            // MaxHeight.
            itemListScrollView.VerticalScrollBarVisibility = itemList.ActualHeight > itemListScrollView.MaxHeight ? ScrollBarVisibility.Visible : ScrollBarVisibility.Hidden;
            if (AnchorToBottomRightOfDesktop)
            {
                var workArea = SystemParameters.WorkArea;
                // Uses ActualWidth and ActualHeight, not Width and Height. For example, a work
                // area ending at 1920 by 1040 and a 400 by 300 window puts the window at Left 1520
                // and Top 740.
                Left = workArea.Right - ActualWidth;
                Top = workArea.Bottom - ActualHeight;
            }
        }
    }
}
