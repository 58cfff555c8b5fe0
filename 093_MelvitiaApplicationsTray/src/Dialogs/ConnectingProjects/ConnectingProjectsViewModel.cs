/*
 * Tracks the progress of project subscribe and unsubscribe runs for a dialog, using one workflow
 * data object for additions and one for removals. Subscription manager events feed handlers that
 * push their updates onto the UI thread. Initialization start resets both counters and looks for a
 * drive location. Processing marks a workflow started, processed raises its success count, and
 * initialization end clears the pending flag. Changes in either workflow are re-announced as
 * changes of the combined status text and of the Complete and InProgress flags, and the dialog's
 * buttons open the found location, show help, or ask the view to close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.ConnectingProjects
{
    [SuppressMessage("Usage", "PC003:Check is unconditional", Justification = "Both values have the same title case")]
    internal class ConnectingProjectsViewModel : NotifyPropertyChangedBase
    {
        private readonly IUserInterfaceContext _userInterfaceContext;
        private readonly IVirtualFileSystemLocator _virtualFileSystemLocator;
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly ConnectingProjectsWorkflowData _addProjectsWorkflowData;
        private readonly ConnectingProjectsWorkflowData _removeProjectsWorkflowData;
        /// <summary>
        /// Set from a background task once the chosen subscription's drive is mounted and null
        /// before that; the open-explorer command does nothing while it is null.
        /// </summary>
        private FolderPath _fileExplorerGoToLocation;
        /// <summary>
        /// While true, Complete is false whatever the counts are; SetPendingWork sets it, and
        /// ClearPendingWork or the end of initialization clears it.
        /// </summary>
        private bool _hasPendingWork;

        internal ConnectingProjectsViewModel(IUserInterfaceContext userInterfaceContext, IVirtualFileSystemLocator virtualFileSystemLocator, ISubscriptionManager subscriptionManager, IShowUrlCommandFactory showUrlCommandFactory)
        {
            Check.IsNotNull(userInterfaceContext, nameof(userInterfaceContext));
            Check.IsNotNull(virtualFileSystemLocator, nameof(virtualFileSystemLocator));
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));

            _userInterfaceContext = userInterfaceContext;
            _virtualFileSystemLocator = virtualFileSystemLocator;
            _subscriptionManager = subscriptionManager;

            OpenFileExplorerCommand = new DelegateCommand<object>(OnOpenFileExplorerCommand);
            // The help address carries a {0} slot that this class never fills; it is passed
            // unchanged to the factory.
            LearnMoreCommand = showUrlCommandFactory.Create(@"https://help.vendor.example/view/CONNECT/{0}/?guid=Add_Remove_Projects_Desktop_Connector");
            CloseDialogCommand = new DelegateCommand<object>(OnCloseDialogCommand);

            _addProjectsWorkflowData = new ConnectingProjectsWorkflowData(Resources.ConnectingProjectsStatusAdded);
            _removeProjectsWorkflowData = new ConnectingProjectsWorkflowData(Resources.ConnectingProjectsStatusRemoved);
            AllWorkflowData = new[]
            {
                _addProjectsWorkflowData,
                _removeProjectsWorkflowData
            };

            // Any property change on either workflow can alter the sums behind the combined text
            // and flags, so all four are re-announced without checking which property changed.
            foreach (var workflow in AllWorkflowData)
            {
                workflow.PropertyChanged += (sender, e) =>
                {
                    InvokePropertyChangedEvent(nameof(StatusDescriptionLeft));
                    InvokePropertyChangedEvent(nameof(StatusDescriptionRight));
                    InvokePropertyChangedEvent(nameof(Complete));
                    InvokePropertyChangedEvent(nameof(InProgress));
                };
            }

            // These manager events drive every count below, and each handler hands its work to the
            // UI thread through BeginExecuteOnUIThread.
            _subscriptionManager.OnSubscriptionInitializationStarted += SubscriptionManager_OnSubscriptionInitializationStarted;
            _subscriptionManager.SubscriptionInitializationEnded += SubscriptionManager_OnSubscriptionInitializationEnded;
            _subscriptionManager.SubscriptionProcessing += SubscriptionManager_OnSubscriptionProcessing;
            _subscriptionManager.SubscriptionProcessed += SubscriptionManager_OnSubscriptionProcessed;
        }

        public event EventHandler OnRequestClose;

        internal void SetPendingWork()
        {
            _hasPendingWork = true;
            InvokePropertyChangedEvent(nameof(Complete));
            InvokePropertyChangedEvent(nameof(InProgress));
        }

        internal void ClearPendingWork()
        {
            _hasPendingWork = false;
            InvokePropertyChangedEvent(nameof(Complete));
            InvokePropertyChangedEvent(nameof(InProgress));
        }

        /// <summary>
        /// Takes array snapshots of the subscribing, unsubscribing and subscribed sets before the
        /// UI-thread callback, so the callback works on values captured when the event fired.
        /// </summary>
        private void SubscriptionManager_OnSubscriptionInitializationStarted(object sender, SubscriptionInitializationEventArgs e)
        {
            var subscriptions = e.AllSubscriptions;
            var pendingSubscriptions = subscriptions.Subscribing().ToArray();
            var pendingDeletes = subscriptions.Unsubscribing().ToArray();
            var allSubscribed = subscriptions.Subscribed().ToArray();

            _userInterfaceContext.BeginExecuteOnUIThread(() =>
            {
                // Writing through the properties resets each workflow for a new run and raises its
                // change events, which in turn refresh the combined status.
                _addProjectsWorkflowData.TotalProjectsBeingUpdated = pendingSubscriptions.Count();
                _addProjectsWorkflowData.ProjectsSuccesfullyUpdated = 0;
                _addProjectsWorkflowData.StartedProcessing = false;

                _removeProjectsWorkflowData.TotalProjectsBeingUpdated = pendingDeletes.Count();
                _removeProjectsWorkflowData.ProjectsSuccesfullyUpdated = 0;
                _removeProjectsWorkflowData.StartedProcessing = false;

                // Union keeps order and drops duplicates, so a pending subscribe is preferred,
                // then a pending delete, then an already subscribed item; if there is none, the
                // location is cleared and no drive wait starts.
                var goToSubscription = pendingSubscriptions.Union(pendingDeletes).Union(allSubscribed).FirstOrDefault();
                if (goToSubscription == null)
                {
                    _fileExplorerGoToLocation = null;
                    return;
                }

                // The drive wait runs off the UI thread with a limit of 20_000; if it returns
                // false, the location keeps its earlier value.
                Task.Run(async () =>
                {
                    if (await _virtualFileSystemLocator.WaitForMountedDrive(goToSubscription.DriveType, 20_000))
                    {
                        _fileExplorerGoToLocation = _virtualFileSystemLocator.GetMountLocation(goToSubscription.DriveType);
                    }
                }).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Clearing the flag lets Complete follow the counts alone again.
        /// </summary>
        private void SubscriptionManager_OnSubscriptionInitializationEnded(object sender, EventArgs e)
        {
            _userInterfaceContext.BeginExecuteOnUIThread(() =>
            {
                _hasPendingWork = false;
                InvokePropertyChangedEvent(nameof(Complete));
                InvokePropertyChangedEvent(nameof(InProgress));
            });
        }

        /// <summary>
        /// Only Subscribe and Unsubscribe operations mark a workflow as started; any other
        /// operation is ignored.
        /// </summary>
        private void SubscriptionManager_OnSubscriptionProcessing(object sender, SubscriptionProcessingEventArgs e)
        {
            _userInterfaceContext.BeginExecuteOnUIThread(() =>
            {
                if (e.SubscriptionOperation == SubscriptionOperation.Subscribe)
                {
                    _addProjectsWorkflowData.StartedProcessing = true;
                }
                else if (e.SubscriptionOperation == SubscriptionOperation.Unsubscribe)
                {
                    _removeProjectsWorkflowData.StartedProcessing = true;
                }
            });
        }

        /// <summary>
        /// Each processed item adds one to the matching workflow, which raises its events and
        /// refreshes Complete; for example, with 2 adds pending, two Subscribe events bring that
        /// workflow to 2 of 2.
        /// </summary>
        private void SubscriptionManager_OnSubscriptionProcessed(object sender, SubscriptionProcessingEventArgs e)
        {
            _userInterfaceContext.BeginExecuteOnUIThread(() =>
            {
                if (e.SubscriptionOperation == SubscriptionOperation.Subscribe)
                {
                    _addProjectsWorkflowData.ProjectsSuccesfullyUpdated += 1;
                }
                else if (e.SubscriptionOperation == SubscriptionOperation.Unsubscribe)
                {
                    _removeProjectsWorkflowData.ProjectsSuccesfullyUpdated += 1;
                }
            });
        }

        public DelegateCommand<object> OpenFileExplorerCommand { get; }

        public System.Windows.Input.ICommand LearnMoreCommand { get; }

        public DelegateCommand<object> CloseDialogCommand { get; }

        public IEnumerable<ConnectingProjectsWorkflowData> AllWorkflowData { get; }

        private int TotalProjectsBeingUpdated => AllWorkflowData.Sum(w => w.TotalProjectsBeingUpdated);

        private int ProjectsSuccesfullyUpdated => AllWorkflowData.Sum(w => w.ProjectsSuccesfullyUpdated);

        /// <summary>
        /// Compares sums across both workflows: with adds at 3 of 3 and removes at 0 of 1 the sums
        /// are 3 and 4, so Complete is false; with no projects at all both sums are 0, so it is
        /// true unless work is pending.
        /// </summary>
        public bool Complete => !_hasPendingWork && ProjectsSuccesfullyUpdated == TotalProjectsBeingUpdated;

        public bool InProgress => !Complete;

        /// <summary>
        /// Formats the template with the success sum as {0}, the total sum as {1} and the literal
        /// text "{0}" as {2}, then splits on "{0}" so the view can place something between the two
        /// halves. For example, "A {0}/{1} B {2} C" with 3 and 5 yields "A 3/5 B " and " C". A
        /// template without {2} gives one piece, so Left and Right are then the same string.
        /// </summary>
        private string[] StatusDescriptionSplit
        {
            get
            {
                string statusDescriptionTemplate = Resources.ConnectingProjectsStatusGettingReady;
                return string.Format(CultureInfo.InvariantCulture, statusDescriptionTemplate, ProjectsSuccesfullyUpdated, TotalProjectsBeingUpdated, "{0}").Split(new string[] { "{0}" }, StringSplitOptions.None);
            }
        }

        public string StatusDescriptionLeft => StatusDescriptionSplit[0];

        public string StatusDescriptionRight => StatusDescriptionSplit[StatusDescriptionSplit.Length - 1];

        /// <summary>
        /// Passes the mount location as a string to Process.Start so the shell opens it, and does
        /// nothing until a location is known.
        /// </summary>
        private void OnOpenFileExplorerCommand(object commandParam)
        {
            if (_fileExplorerGoToLocation != null)
            {
                System.Diagnostics.Process.Start((string)_fileExplorerGoToLocation);
            }
        }

        /// <summary>
        /// Only raises OnRequestClose; closing the window is left to whichever view listens.
        /// </summary>
        private void OnCloseDialogCommand(object commandParam)
        {
            OnRequestClose?.Invoke(this, new EventArgs());
        }
    }
}
