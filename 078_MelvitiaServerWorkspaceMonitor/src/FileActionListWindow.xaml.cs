/*
 * WPF window that shows the workspace monitor's configuration and a live list of file action
 * entries. The constructor captures the creating thread's dispatcher, fills the list from the
 * processor's current entries and subscribes to configuration and entry change events. Those
 * events can arrive from other threads, so each UI update method checks CheckAccess and re-invokes
 * itself on the window's dispatcher before touching controls. A user close only hides the window;
 * Dispose clears _abortClosing and goes through CloseWindow, which unsubscribes from both events
 * and then closes for real.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace Melvitia.Server.WorkspaceMonitor
{
    /// <summary>
    /// Interaction logic for FileActionListWindow.xaml
    /// </summary>
    public sealed partial class FileActionListWindow : Window, IDisposable
    {
        /// <summary>
        /// Dispatcher of the thread that constructed the window; CloseWindow posts to it when
        /// called from another thread.
        /// </summary>
        private readonly Dispatcher _currentDispatcher;
        private readonly WorkspaceMonitor _workspaceMonitor;
        /// <summary>
        /// True while the window should survive close requests; the Closing handler copies it into
        /// e.Cancel, and only Dispose sets it to false.
        /// </summary>
        private bool _abortClosing = true;
        
        public FileActionListWindow(WorkspaceMonitor workspaceMonitor)
        {
            if(null == workspaceMonitor)
            {
                throw new ArgumentNullException("workspaceMonitor");
            }

            this._workspaceMonitor = workspaceMonitor;
            // Dispatcher.CurrentDispatcher is the calling thread's dispatcher, which is the same
            // one the window is bound to when it is constructed here.
            this._currentDispatcher = Dispatcher.CurrentDispatcher;
            InitializeComponent();
            Closing += this.FileActionListWindow_Closing;
            // The collection exists before InitializeFileActionsCollection fills it, and the event
            // subscriptions come last, so no change handler runs against a null collection.
            this.FileActionsCollection =
                new System.Collections.ObjectModel.ObservableCollection<WorkspaceMonitor.FileActionsEntry>();
            this.InitializeConfiguration();
            this.InitializeFileActionsCollection();
            this._workspaceMonitor.WorkspaceMonitorConfigurationChanged +=
                this.Instance_WorkspaceMonitorConfigurationChanged;
            this._workspaceMonitor.FileActionsEntryProcessor.FileActionsEntryInstanceChange +=
                this.FileActionsEntryProcessor_FileActionsEntryInstanceChange;
        }

        private void FileActionsEntryProcessor_FileActionsEntryInstanceChange(object sender, FileActionsEntryProcessor.FileActionsEntryArgs e)
        {
            // Raised on the processor's worker thread; UpdateFileActionsCollection moves the work
            // to the UI thread.
            this.UpdateFileActionsCollection(e.Entry, e.IsDelete);
        }

        private void Instance_WorkspaceMonitorConfigurationChanged(object sender, WorkspaceMonitorConfigurationEventArgs e)
        {
            this._UpdateConfigUI(e);
        }

        public void Dispose()
        {
            this._abortClosing = false;
            this.CloseWindow();
        }

        internal void CloseWindow()
        {
            // Off the UI thread the close is queued with BeginInvoke and the caller returns at
            // once, so Dispose does not wait for the window to close.
            if (!this.CheckAccess())
            {
                object[] objArray = null;
                _currentDispatcher.BeginInvoke(new CloseWindowDelegate(CloseWindow), objArray);
                return;
            }

            // Unsubscribing before Close stops later configuration or entry events from reaching a
            // closed window.
            this._workspaceMonitor.WorkspaceMonitorConfigurationChanged -=
                this.Instance_WorkspaceMonitorConfigurationChanged;
            this._workspaceMonitor.FileActionsEntryProcessor.FileActionsEntryInstanceChange -=
                this.FileActionsEntryProcessor_FileActionsEntryInstanceChange;

            // Close raises Closing, whose handler hides the window and cancels the close only
            // while _abortClosing is still true.
            this.Close();
            
        }

        internal delegate void CloseWindowDelegate();

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Starts a process for the link's absolute URI and marks the event handled.
            System.Diagnostics.Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        public System.Collections.ObjectModel.ObservableCollection<WorkspaceMonitor.FileActionsEntry>
            FileActionsCollection { get; private set; }

        private void InitializeConfiguration()
        {
            _UpdateConfigUI(this._workspaceMonitor.GetCurrentWorkspaceMonitorConfigurationEventArgs());
            return;
        }

        /// <summary>
        /// Uses the synchronous Dispatcher.Invoke, so a configuration change raised off the UI
        /// thread blocks its caller until the text boxes are updated.
        /// </summary>
        private void _UpdateConfigUI(WorkspaceMonitorConfigurationEventArgs configArgs)
        {
            if (!this.CheckAccess())
            {
                object[] objArray = new object[1] {(object) configArgs};
                this.Dispatcher.Invoke(new _UpdateConfigUIDelegate(_UpdateConfigUI), objArray);
                return;
            }

            this._workspaceMonitorEnabledText.Text = configArgs.WorkspaceMonitorEnabled.ToString();
            this._workspaceMonitorNotificationsEnabledText.Text = configArgs.WorkspaceMonitorNotificationsEnabled.ToString();
            // Integers are shown with the "D" format in the user's current culture, so 5 displays
            // as "5".
            this._processFileActionsListTimerInterval.Text =
                configArgs.ProcessFileActionsListTimerIntervalSeconds.ToString("D", System.Globalization.CultureInfo.CurrentCulture);
            this._minActivityValue.Text =
                configArgs.MinimumInactivityDurationForEntryToBeProcessedSeconds.ToString("D",
                    System.Globalization.CultureInfo.CurrentCulture);
            this._autoSyncIntervalDefault.Text =
                configArgs.AutoSyncIntervalDefaultMinutes.ToString("D", System.Globalization.CultureInfo.CurrentCulture);
            this._autoSyncIntervalDefault_Mins_OverrideAllText.Text = configArgs.AutoSyncIntervalDefaultMinutesOverrideAll.ToString();
            this._lastProcessedFileActionsCacheFile.Text = configArgs.LastProcessedFileActionsCacheFile;
            // new Uri throws for a relative or malformed path such as "cache.xml", and the link is
            // then cleared while the text box still shows the raw value; an absolute path such as
            // C:\data\cache.xml becomes a file URI.
            try
            {
                this._lastProcessedFileActionsCacheFileLink.NavigateUri =
                    new Uri(configArgs.LastProcessedFileActionsCacheFile);
            }
            catch
            {
                this._lastProcessedFileActionsCacheFileLink.NavigateUri = null;
            }

            // A null timestamp or list means this process has not produced one yet, and a
            // placeholder is shown instead of an empty box.
            if (configArgs.LastProcessedFileActionsCacheFileUpdate == null)
            {
                this._lastProcessedFileActionsCacheFileUpdate.Text = "<not yet updated by this instance>";
            }
            else 
            {
                this._lastProcessedFileActionsCacheFileUpdate.Text = configArgs.LastProcessedFileActionsCacheFileUpdate.ToString();
            }

            if (configArgs.LastProcessedFileActionsList == null)
            {
                this._lastProcessedFileActionsList.Text = "<not yet updated by this instance>";
            }
            else
            {
                this._lastProcessedFileActionsList.Text = configArgs.LastProcessedFileActionsList.ToString();
            }
        }

        private void InitializeFileActionsCollection()
        {
            if (!this.CheckAccess())
            {
                object[] arguments = new object[] { };
                this.Dispatcher.Invoke(new InitializeFileActionsCollectionDelegate(InitializeFileActionsCollection), arguments);
                return;
            }

            // ConcurrentDictionary.Values returns a snapshot, so entries added after this read are
            // not included here.
            var entries = this._workspaceMonitor.FileActionsEntryProcessor.FileActionEntries;
            if (!entries.Any())
            {
                return;
            }

            foreach(var entry in entries)
            {
                this.UpdateFileActionsCollection(entry, false);
            }
        }

        /// <summary>
        /// Removes, adds or refreshes one row. Membership is decided by Contains and IndexOf, so it
        /// relies on FileActionsEntry equality. An entry already present has its Action, IsNew and
        /// IsOpened copied onto the held instance rather than being replaced, so the row keeps its
        /// position in the list.
        /// </summary>
        private void UpdateFileActionsCollection(WorkspaceMonitor.FileActionsEntry entry, bool isDelete)
        {
            if (!this.CheckAccess())
            {
                object[] arguments = new object[] {entry, isDelete};
                this.Dispatcher.Invoke(new UpdateFileActionsCollectionDelegate(UpdateFileActionsCollection), arguments);
                return;
            }

            if (isDelete)
            {
                // Remove returns false and does nothing when the entry is not listed.
                this.FileActionsCollection.Remove(entry);
                return;
            }

            if (!this.FileActionsCollection.Contains(entry))
            {
                this.FileActionsCollection.Add(entry);
                return;
            }

            var found = this.FileActionsCollection[this.FileActionsCollection.IndexOf(entry)];
            found.Action = entry.Action;
            found.IsNew = entry.IsNew;
            found.IsOpened = entry.IsOpened;
            return;
        }

        private delegate void UpdateFileActionsCollectionDelegate(WorkspaceMonitor.FileActionsEntry entry, bool isDelete);
        private delegate void _UpdateConfigUIDelegate(WorkspaceMonitorConfigurationEventArgs configArgs);
        private delegate void InitializeFileActionsCollectionDelegate();

        /// <summary>
        /// Hide runs on every close request; e.Cancel then keeps the window alive unless Dispose
        /// has cleared _abortClosing.
        /// </summary>
        private void FileActionListWindow_Closing(object sender, CancelEventArgs e)
        {
            Hide();
            e.Cancel = this._abortClosing;
        }
    }
}
