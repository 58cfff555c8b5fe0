/*
 * Backs the tray home screen. It holds the per-drive displays, tracks the selected drive, and
 * exposes commands along with pin, sign-in and attention state to the view. Login, mount/dismount
 * and attention events are marshalled onto the UI thread, mark the cached displays dirty where
 * relevant, and rebuild them through RefreshHomeScreenDriveDisplay. That method replaces the
 * displays only when the provider reports a change, then restores the selection by drive ID. Every
 * command runs through one path that logs an analytics event with its source before executing.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Core.AttentionManager;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.Notifications;
using Melvitia.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Resources = Melvitia.Applications.Tray.Properties.Resources;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen
{
    internal sealed class HomeScreenViewModel : NotifyPropertyChangedBase, IAnalyzableViewModel, IDisposable
    {
        public event EventHandler<CommandInfoEventArgs> CommandExecuting = delegate { };

        private readonly IUserInterfaceContext _userInterfaceContext;
        private readonly ILoginManager _loginManager;
        private readonly IVirtualFileSystemMounter _virtualFileSystemMounter;
        private readonly IHomeScreenDriveDisplayProvider _homeScreenDriveDisplayProvider;
        /// <summary>
        /// Current selection; it is null when logged out, before any drive is chosen, or after the
        /// selected drive vanishes in a rebuild.
        /// </summary>
        private HomeScreenDriveDisplay _selectedDriveDisplay;
        private readonly IAttentionManager _attentionManager;
        private readonly IActivityCommandRouter _activityCommandRouter;
        private readonly IActiveDriveDecider _activeDriveDecider;
        private readonly ICommand _selectProjectCommand;
        private readonly ILogger _logger;

        /// <summary>
        /// Raised on every selection change made through SetSelectedDriveDisplayInternal, whether
        /// it comes from the public setter or internal logic, including a change to null.
        /// </summary>
        public EventHandler DriveDisplaySelectionChanged;
        public EventHandler AttentionStatusChanged;
        public EventHandler PinHomeScreenStateChanged;

        /// <summary>
        /// Starts with this view model itself; ActivityDisplayViewModels of displayed drives are
        /// added and removed here as the drive set changes.
        /// </summary>
        public ObservableCollection<IAnalyzableViewModel> AnalyzableViewModels { get; }

        /// <summary>
        /// Replaced wholesale on each rebuild, after the previous displays are disposed in
        /// UpdateHomeScreenDisplays.
        /// </summary>
        private List<HomeScreenDriveDisplay> _homeScreenDriveDisplays = new List<HomeScreenDriveDisplay>();

        /// <summary>
        /// Starts true so the first refresh always queries the provider; login and mount events set
        /// it, and it is cleared as soon as a refresh begins.
        /// </summary>
        private volatile bool _driveDisplayIsDirty = true;

        internal HomeScreenViewModel(
            IApplicationHomeCommandOrganizer commandOrganizer,
            IUserInterfaceContext userInterfaceContext,
            ILegacyCommandRouter legacyCommandRouter,
            ILoginManager loginManager,
            IVirtualFileSystemMounter virtualFileSystemMounter,
            IHomeScreenDriveDisplayProvider homeScreenDriveDisplayProvider,
            IAttentionManager attentionManager,
            IActivityCommandRouter activityCommandRouter,
            IActiveDriveDecider activeDriveDecider,
            IShowUrlCommandFactory showUrlCommandFactory,
            ILogger logger)
        {
            Check.IsNotNull(commandOrganizer, nameof(commandOrganizer));
            Check.IsNotNull(userInterfaceContext, nameof(userInterfaceContext));
            Check.IsNotNull(legacyCommandRouter, nameof(legacyCommandRouter));
            Check.IsNotNull(loginManager, nameof(loginManager));
            Check.IsNotNull(virtualFileSystemMounter, nameof(virtualFileSystemMounter));
            Check.IsNotNull(homeScreenDriveDisplayProvider, nameof(homeScreenDriveDisplayProvider));
            Check.IsNotNull(attentionManager, nameof(attentionManager));
            Check.IsNotNull(activityCommandRouter, nameof(activityCommandRouter));
            Check.IsNotNull(activeDriveDecider, nameof(activeDriveDecider));
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
            Check.IsNotNull(logger, nameof(logger));

            _userInterfaceContext = userInterfaceContext;
            _loginManager = loginManager;
            _virtualFileSystemMounter = virtualFileSystemMounter;
            _homeScreenDriveDisplayProvider = homeScreenDriveDisplayProvider;
            _attentionManager = attentionManager;
            _activityCommandRouter = activityCommandRouter;
            _activeDriveDecider = activeDriveDecider;
            _logger = logger.CreateContextLogger(new[] { nameof(HomeScreenViewModel) });

            // The login subscription lasts for the object's lifetime and is removed only in
            // Dispose, unlike the mount and attention handlers that are re-subscribed on every
            // rebuild.
            _loginManager.LoginStatusChanged += OnLoginStatusChanged;

            Commands = commandOrganizer.GetOrderedCommands();

            var signInCommand = commandOrganizer.GetCommand(CommandId.SignIn);
            // The return value is discarded; the call only makes construction fail when the
            // organizer has no sign-in command.
            ExceptionUtils.GetNonNullOrThrow(signInCommand, nameof(signInCommand));
            _selectProjectCommand = ExceptionUtils.GetNonNullOrThrow(
                commandOrganizer.GetCommand(CommandId.SelectProject),
                nameof(_selectProjectCommand));

            // The command parameter is ignored; the captured sign-in command is always what runs,
            // logged as a vignette command.
            SignInCommand = new DelegateCommand<ICommand>(command => ExecuteVignetteCommand(signInCommand));
            PinHomeScreenCommand = new DelegateCommand<object>(PinHomeScreen_Execute);
            LearnMoreCommand = showUrlCommandFactory.Create("https://help.vendor.example/view/CONNECT/{0}/?guid=Trouble_Shooting_Desktop_Connector");
            LegacyCommandRouter = legacyCommandRouter;

            AnalyzableViewModels = new ObservableCollection<IAnalyzableViewModel>(new List<IAnalyzableViewModel> { this });

            SubscribeEvents();
        }

        private void SubscribeEvents()
        {
            _virtualFileSystemMounter.DriveMounted += OnVirtualFileSystemMounterDriveMountedOrDismounted;
            _virtualFileSystemMounter.DriveDismounted += OnVirtualFileSystemMounterDriveMountedOrDismounted;

            _attentionManager.AttentionStatusChanged += OnAttentionManager_AttentionStatusChanged;
        }

        private void UnSubscribeEvents()
        {
            _virtualFileSystemMounter.DriveMounted -= OnVirtualFileSystemMounterDriveMountedOrDismounted;
            _virtualFileSystemMounter.DriveDismounted -= OnVirtualFileSystemMounterDriveMountedOrDismounted;

            _attentionManager.AttentionStatusChanged -= OnAttentionManager_AttentionStatusChanged;
        }

        /// <summary>
        /// Only TaskCanceledException is caught, so a dispatcher shutdown during the marshal is
        /// logged as a warning instead of surfacing from this async void handler.
        /// </summary>
        private async void OnVirtualFileSystemMounterDriveMountedOrDismounted(object sender, DriveEventArgs e)
        {
            try
            {
                await _userInterfaceContext.ExecuteOnUIThreadAsync(() =>
                {
                    // Drive mount state changed (for some drive); the cached displays may be
                    // outdated, so they must be re-snapshotted on the next refresh.
                    _driveDisplayIsDirty = true;
                    HandleDriveMountChange();
                });
            }
            catch (TaskCanceledException ex)
            {
                _logger.Log(LogType.Warning, Tags.HomeScreen, ex, "Drive mount change handler cancelled; the UI dispatcher was shutting down.");
            }
        }

        /// <summary>
        /// The order of refresh, then selection, then the IsLoggedIn notification means bindings
        /// reacting to IsLoggedIn already see the rebuilt displays and selection.
        /// </summary>
        private async void OnLoginStatusChanged(object sender, bool args)
        {
            try
            {
                await _userInterfaceContext.ExecuteOnUIThreadAsync(() =>
                {
                    _driveDisplayIsDirty = true;

                    if (!IsLoggedIn)
                    {
                        // Goes through the public setter, so the cleared selection (null) is also
                        // recorded with the active drive decider.
                        SelectedDriveDisplay = null;
                        RefreshHomeScreenDriveDisplay();
                        InvokePropertyChangedEvent(nameof(IsLoggedIn));
                        return;
                    }

                    RefreshHomeScreenDriveDisplay();
                    InitializeSelectedDrive();
                    InvokePropertyChangedEvent(nameof(IsLoggedIn));
                });
            }
            catch (TaskCanceledException ex)
            {
                _logger.Log(LogType.Error, Tags.HomeScreen, ex, "Home screen login status update cancelled; the UI dispatcher was shutting down.");
            }
        }

        /// <summary>
        /// Called on the UI thread right after the dirty flag is set, so the refresh always asks
        /// the provider for changes.
        /// </summary>
        private void HandleDriveMountChange()
        {
            RefreshHomeScreenDriveDisplay();

            if (!IsLoggedIn)
            {
                return;
            }

            // Honor the user's drive preference from IActiveDriveDecider first and fall back
            // to the first drive only when no preference is stored. Selection uses the
            // side-effect-free setter and only switches when the target drive differs.
            Guid? preferredDriveId = _activeDriveDecider.GetDriveToActivate();

            if (preferredDriveId.HasValue && preferredDriveId.Value != Guid.Empty)
            {
                // With a stored preference, an existing selection is kept and only an empty one is
                // filled, using the preferred drive or else the first display. Example: preference
                // X is not mounted, displays are [A, B] and nothing is selected, so A gets
                // selected.
                if (SelectedDriveDisplay == null)
                {
                    var preferredDisplay = DriveDisplays.FirstOrDefault(d => d.DriveId == preferredDriveId.Value)
                        ?? DriveDisplays.FirstOrDefault();
                    if (preferredDisplay != null)
                    {
                        SetSelectedDriveDisplayInternal(preferredDisplay);
                    }
                }

                return;
            }

            var firstDisplay = DriveDisplays.FirstOrDefault();
            // Without a preference, the first display replaces any different existing selection.
            if (firstDisplay != null && firstDisplay.DriveId != _selectedDriveDisplay?.DriveId)
            {
                SetSelectedDriveDisplayInternal(firstDisplay);
            }
        }

        private void OnAttentionManager_AttentionStatusChanged(object sender, EventArgs e)
        {
            // This is a synchronous marshal, unlike the mount and login handlers, so the selection
            // has moved before AttentionStatusChanged listeners run.
            _userInterfaceContext.ExecuteOnUIThread(() =>
            {
                ForceDriveSelectorToAttentionDrive();

                // Trigger UI evaluation
                AttentionStatusChanged?.Invoke(this, e);
            });
        }

        public IEnumerable<HomeScreenDriveDisplay> DriveDisplays => _homeScreenDriveDisplays;

        /// <summary>
        /// Evaluated lazily over whichever list is current at enumeration time, which
        /// RefreshHomeScreenDriveDisplay relies on.
        /// </summary>
        public IEnumerable<Guid> KnownDrives => _homeScreenDriveDisplays.Select(d => d.DriveId);

        public bool HasMultipleDrivesToDisplay => _homeScreenDriveDisplays.Count > 1;

        /// <summary>
        /// The home screen may close only when it is unpinned and there are no attention incidents.
        /// </summary>
        public bool HomeScreenCanClose => !IsHomeScreenPinned && !AttentionNeeded;

        public string PinIconToolTipText
        {
            get
            {
                return IsHomeScreenPinned ? Resources.HomeScreenUnpinnedToolTip : Resources.HomeScreenPinnedToolTip;
            }
        }

        /// <summary>
        /// The setter is for user choices. Besides selecting, it records the drive with the active
        /// drive decider so it is preferred later. Code that must not overwrite that preference
        /// calls SetSelectedDriveDisplayInternal instead.
        /// </summary>
        public HomeScreenDriveDisplay SelectedDriveDisplay
        {
            get => _selectedDriveDisplay;
            set
            {
                SetSelectedDriveDisplayInternal(value);

                _activeDriveDecider.RecordUserSelectedDrive(value?.DriveId);
            }
        }

        /// <summary>
        /// Sets the field, passes the drive type (null when cleared) to the decider, logs non-null
        /// selections, and raises PropertyChanged and DriveDisplaySelectionChanged. It does not
        /// record a user preference.
        /// </summary>
        private void SetSelectedDriveDisplayInternal(HomeScreenDriveDisplay value)
        {
            _selectedDriveDisplay = value;

            _activeDriveDecider.SetActiveDriveType(value?.DriveType);

            if (value != null)
            {
                _logger.Log(
                    LogType.Info,
                    Tags.HomeScreen,
                    null,
                    "Home screen drive selected: '{DriveType}' (ID: {DriveId})",
                    value.DriveType,
                    value.DriveId);
            }

            InvokePropertyChangedEvent(nameof(SelectedDriveDisplay));
            DriveDisplaySelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerable<ICommand> Commands { get; }

        public ICommand SignInCommand { get; }

        public ICommand PinHomeScreenCommand { get; }

        public ICommand LearnMoreCommand { get; }

        public ILegacyCommandRouter LegacyCommandRouter { get; }

        public bool IsLoggedIn => _loginManager.IsAuthenticated();

        public bool IsHomeScreenPinned { get; set; }

        public bool AttentionNeeded => _attentionManager.GetAttentionIncidents().Any();

        /// <summary>
        /// Drive switching is disabled while any dialog-type attention incident exists.
        /// </summary>
        public bool CanSwitchDrives => !_attentionManager.GetDialogAttentionIncidents().Any();

        public void RefreshHomeScreenDriveDisplay()
        {
            // Skip rebuilding when nothing has changed, so the displays are not recreated
            // on every drive-state tick.
            if (!_driveDisplayIsDirty)
            {
                return;
            }

            // Cleared before the provider call, so if the provider reports no change the flag
            // stays false and later calls return early until another event sets it.
            _driveDisplayIsDirty = false;

            if (_homeScreenDriveDisplayProvider.GetDriveDisplaysIfChanged(KnownDrives, out var driveDisplays))
            {
                // Captured before the list is replaced so the selection can be restored by ID onto
                // the new display instances.
                var selectedDriveId = _selectedDriveDisplay?.DriveId;

                // Update ActivityDisplayViewModels
                var driveDisplayIds = driveDisplays.Select(d => d.DriveId);

                // Remove any ActivityDisplays no longer displayed
                foreach (var viewModel in AnalyzableViewModels.OfType<ActivityDisplayViewModel>().Where(d => !driveDisplayIds.Contains(d.DriveId)).ToList())
                {
                    AnalyzableViewModels.Remove(viewModel);
                }

                // Add new ActivityDisplays now displayed
                foreach (var viewModel in driveDisplays.Where(d => !KnownDrives.Contains(d.DriveId)).Select(d => d.ViewModelUserControl.ViewModel).OfType<IAnalyzableViewModel>())
                {
                    AnalyzableViewModels.Add(viewModel);
                }

                UpdateDriveDisplays(driveDisplays);

                InvokePropertyChangedEvent(nameof(DriveDisplays));
                InvokePropertyChangedEvent(nameof(HasMultipleDrivesToDisplay));

                RestoreSelectedDrive(selectedDriveId, driveDisplays);
            }
        }

        /// <summary>
        /// If nothing was selected, there is nothing to restore. If the selected drive is gone, the
        /// selection is cleared with notifications. If the same drive is still present, only the
        /// reference moves to the new instance, without notifications, since the selected ID is
        /// unchanged.
        /// </summary>
        private void RestoreSelectedDrive(Guid? selectedDriveId, IEnumerable<HomeScreenDriveDisplay> driveDisplays)
        {
            if (!selectedDriveId.HasValue)
            {
                return;
            }

            var display = driveDisplays.FirstOrDefault(d => d.DriveId == selectedDriveId.Value);
            if (display == null)
            {
                SetSelectedDriveDisplayInternal(null);
            }
            else if (display.DriveId != _selectedDriveDisplay?.DriveId)
            {
                SetSelectedDriveDisplayInternal(display);
            }
            else
            {
                _selectedDriveDisplay = display;
            }
        }

        internal void ForceDriveSelectorToAttentionDrive()
        {
            var incidents = _attentionManager.GetAttentionIncidents();
            // Only the first incident's drive type is used, and the first display of that type is
            // selected through the public setter, so the choice is also recorded as the user's
            // preference.
            var attentionDriveType = incidents.FirstOrDefault()?.DriveType;

            if (attentionDriveType != null)
            {
                var displayToSelect = DriveDisplays.FirstOrDefault(x => x.DriveType == attentionDriveType);
                if (displayToSelect != null)
                {
                    if (SelectedDriveDisplay == null || SelectedDriveDisplay.DriveId != displayToSelect.DriveId)
                    {
                        SelectedDriveDisplay = displayToSelect;
                    }
                }
            }

            // Raised even when there is no incident or no matching display, so the view re-reads
            // both flags on every attention change.
            InvokePropertyChangedEvent(nameof(AttentionNeeded));
            InvokePropertyChangedEvent(nameof(CanSwitchDrives));
        }

        public void UpdateDriveDisplays(IEnumerable<HomeScreenDriveDisplay> driveDisplays)
        {
            UpdateHomeScreenDisplays(driveDisplays);

            foreach (var homeScreenDriveDisplay in _homeScreenDriveDisplays)
            {
                // Only displays whose view model is an ActivityDisplayViewModel get commands.
                // Select Project ignores its parameter and runs the organizer's command through
                // the vignette logging path.
                if (homeScreenDriveDisplay.ViewModelUserControl.ViewModel is ActivityDisplayViewModel viewModel)
                {
                    viewModel.SignInCommand = SignInCommand;
                    viewModel.SelectProjectCommand = new DelegateCommand<ICommand>(c =>
                    {
                        // Always execute the Vignette Commands
                        ExecuteVignetteCommand(_selectProjectCommand);
                    });
                }
            }
        }

        /// <summary>
        /// A stored preference that matches a display is applied through the public setter, which
        /// records it again. Otherwise the first display is chosen through the internal setter, so
        /// the fallback is not saved as a preference. An empty Guid counts as no preference.
        /// </summary>
        public void InitializeSelectedDrive()
        {
            if (!IsLoggedIn) return;

            var displays = DriveDisplays.ToList();
            if (displays.Count == 0) return;

            var selectedDriveId = _activeDriveDecider.GetDriveToActivate();

            HomeScreenDriveDisplay displayToSelect = null;

            if (selectedDriveId.HasValue && selectedDriveId != Guid.Empty)
            {
                displayToSelect = displays.FirstOrDefault(x => x.DriveId == selectedDriveId.Value);
            }

            if (displayToSelect != null)
            {
                if (displayToSelect.DriveId != _selectedDriveDisplay?.DriveId)
                {
                    SelectedDriveDisplay = displayToSelect;
                }
            }
            else
            {
                var firstDrive = displays.FirstOrDefault();
                if (firstDrive != null && firstDrive.DriveId != _selectedDriveDisplay?.DriveId)
                {
                    _logger.Log(LogType.Info, Tags.HomeScreen, null, "Fallback to first available drive '{DriveType}' (ID: {DriveId})", firstDrive.DriveType, firstDrive.DriveId);

                    SetSelectedDriveDisplayInternal(firstDrive);
                }
            }
        }

        public void ExecuteMenuCommand(ICommand command)
        {
            ExecuteCommand(command, "HomeScreenMenu");
        }

        private void ExecuteVignetteCommand(ICommand command)
        {
            ExecuteCommand(command, "HomeScreenVignette");
        }

        private void ExecuteCommand(ICommand command, string commandSource)
        {
            #region Log Activity
            // The name is the rendered command's Id, or the type name for any other ICommand; the
            // job command ID falls back to Undefined in the same way.
            string commandName = (command is IRenderedCommand renderedCommand) ? renderedCommand.Id.ToString() : command.GetType().ToString();
            string jobCommandId = (command is IRenderedCommand renderedCommand1) ? renderedCommand1.JobCommandId.ToString() : Melvitia.Core.JobCommands.JobCommandId.Undefined.ToString();
            // Logged before execution, so the analytic is recorded even if Execute throws;
            // commands are always executed with a null parameter.
            _activityCommandRouter.LogExecuteCommandAnalytic(commandName, jobCommandId, commandSource);
            #endregion
            command.Execute(null);
        }

        private void PinHomeScreen_Execute(object commandParameters)
        {
            // Does not change IsHomeScreenPinned itself; it only announces the current value and
            // the tooltip that depends on it, then raises PinHomeScreenStateChanged.
            _userInterfaceContext.ExecuteOnUIThread(() =>
            {
                InvokePropertyChangedEvent(nameof(IsHomeScreenPinned));
                InvokePropertyChangedEvent(nameof(PinIconToolTipText));
                PinHomeScreenStateChanged?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Disposes the outgoing displays and detaches the mount and attention handlers, then
        /// reattaches them, leaving each handler subscribed once.
        /// </summary>
        internal void UpdateHomeScreenDisplays(IEnumerable<HomeScreenDriveDisplay> driveDisplays)
        {
            DisposeHomeScreenDriveDisplays();
            _homeScreenDriveDisplays = driveDisplays.ToList();
            SubscribeEvents();
        }

        /// <summary>
        /// Removes every subscription this class made and disposes the current displays; the list
        /// itself is not cleared.
        /// </summary>
        public void Dispose()
        {
            _loginManager.LoginStatusChanged -= OnLoginStatusChanged;
            DisposeHomeScreenDriveDisplays();
        }

        private void DisposeHomeScreenDriveDisplays()
        {
            UnSubscribeEvents();
            _homeScreenDriveDisplays.ForEach(d => d.Dispose());
        }
    }
}
