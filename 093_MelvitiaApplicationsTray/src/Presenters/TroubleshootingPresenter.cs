/*
 * Opens a troubleshooting dialog for one project on the UI thread, and a second request while one
 * is open only brings the existing window forward. The project is the one passed in, else the sole
 * subscription; with none chosen nothing is shown. Each showing builds a fresh view model and
 * listens for its fix-action event. That handler shows a result box, may ask for a relaunch, and
 * closes the dialog, which ends the modal call so the loop can reopen for the same project. The
 * Closed handler unhooks both events, clears the fields and disposes the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.HomeScreen;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Dialogs.Troubleshooting;
using Melvitia.Applications.Tray.Dialogs.Troubleshooting.CloudUpdates;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Core;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Troubleshooting;
using Melvitia.Core.Utils;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Presenters
{
    internal sealed partial class TroubleshootingPresenter : ITroubleshootingPresenter
    {
        /// <summary>
        /// Non-null only while a dialog is open. It is the guard that makes a repeated request
        /// reactivate the window instead of opening another.
        /// </summary>
        private TroubleshootingDialog _dialog = null;
        private readonly ISubscriptionManager _subscriptionManager;
        /// <summary>
        /// While set, a concurrent selection request gets null and so shows nothing.
        /// </summary>
        private bool _projectSelectionInProgress;
        private readonly IEnumerable<ITroubleshootingSource> _sources;
        private readonly IShowUrlCommandFactory _showUrlCommandFactory;
        private readonly IModalActivityWriter _modalActivityWriter;
        private readonly ICloudUpdatesExceptionFormatter _exceptionFormatter;
        private readonly IUserInterfaceContext _userInterfaceContext;
        private readonly IWorkspaceScanExceptionMapper _scanExceptionMapper;
        private readonly IGenericDialogPresenter _genericDialogPresenter;
        private readonly IActiveDriveDecider _activeDriveDecider;
        private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;
        private TroubleshootingDialogViewModel _viewModel;

        public TroubleshootingPresenter(
            ISubscriptionManager subscriptionManager,
            IEnumerable<ITroubleshootingSource> sources,
            IShowUrlCommandFactory showUrlCommandFactory,
            IModalActivityWriter modalActivityWriter,
            ICloudUpdatesExceptionFormatter exceptionFormatter,
            IUserInterfaceContext userInterfaceContext,
            IWorkspaceScanExceptionMapper scanExceptionMapper,
            IGenericDialogPresenter genericDialogPresenter,
            IActiveDriveDecider activeDriveDecider,
            IRemoteFileSystemResolver remoteFileSystemResolver)
        {
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            Check.IsNotNull(sources, nameof(sources));
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
            Check.IsNotNull(modalActivityWriter, nameof(modalActivityWriter));
            Check.IsNotNull(exceptionFormatter, nameof(exceptionFormatter));
            Check.IsNotNull(userInterfaceContext, nameof(userInterfaceContext));
            Check.IsNotNull(scanExceptionMapper, nameof(scanExceptionMapper));
            Check.IsNotNull(genericDialogPresenter, nameof(genericDialogPresenter));
            Check.IsNotNull(activeDriveDecider, nameof(activeDriveDecider));
            Check.IsNotNull(remoteFileSystemResolver, nameof(remoteFileSystemResolver));

            _subscriptionManager = subscriptionManager;
            _sources = sources;
            _showUrlCommandFactory = showUrlCommandFactory;
            _modalActivityWriter = modalActivityWriter;
            _exceptionFormatter = exceptionFormatter;
            _userInterfaceContext = userInterfaceContext;
            _scanExceptionMapper = scanExceptionMapper;
            _genericDialogPresenter = genericDialogPresenter;
            _activeDriveDecider = activeDriveDecider;
            _remoteFileSystemResolver = remoteFileSystemResolver;
        }

        /// <summary>
        /// Written by the fix handler and read by the loop condition. It is reset before each
        /// showing, so a relaunch happens only if the handler asks for one during that showing.
        /// </summary>
        private bool RelaunchTroubleshootingDialog { get; set; }

        public async Task ShowTroubleshootingDialogAsync(ISubscription? projectToTroubleshoot = null)
        {
            // Everything below creates or touches WPF windows and shared fields, so it runs on the
            // UI thread.
            await _userInterfaceContext.ExecuteOnUIThreadAsync(async () =>
            {
                await ShowTroubleshootingDialogImplAsync(projectToTroubleshoot);
            });
        }

        private async Task ShowTroubleshootingDialogImplAsync(ISubscription? projectToTroubleshoot = null)
        {
            if (_dialog != null)
            {
                _dialog.Activate();

                // Activate alone does not restore a minimized window, so the state is set back to
                // Normal.
                if (_dialog.WindowState == WindowState.Minimized)
                    _dialog.WindowState = WindowState.Normal;

                return;
            }

            // Selection happens once; every relaunch reuses the same project.
            ISubscription? selectedProjectToTroubleshoot = await SelectProjectAsync(projectToTroubleshoot);

            do
            {
                // A null project ends the loop before any view model or dialog is built.
                if (selectedProjectToTroubleshoot == null)
                    break;

                RelaunchTroubleshootingDialog = false;
                // The cast requires the injected sources to also implement IReadOnlyCollection;
                // otherwise it throws InvalidCastException.
                _viewModel = new TroubleshootingDialogViewModel(
                                            (IReadOnlyCollection<ITroubleshootingSource>)_sources,
                                            selectedProjectToTroubleshoot,
                                            _showUrlCommandFactory,
                                            _modalActivityWriter,
                                            _exceptionFormatter,
                                            _scanExceptionMapper,
                                            _genericDialogPresenter);
                // This subscription is removed in the Closed handler before the view model is
                // disposed.
                _viewModel.FixActionTaken += ViewModel_FixActionTaken;

                _dialog = new TroubleshootingDialog(_viewModel);
                _dialog.Closed += TroubleshootingDialog_Closed;
                // Modal call. When the fix handler closes the dialog, this returns and the loop
                // condition is checked.
                _dialog.ShowDialog();
            } while (RelaunchTroubleshootingDialog);
        }

        /// <summary>
        /// The given project, else the only subscribed one; with several subscribed projects and
        /// none given there is no choice to make here, so null is returned.
        /// </summary>
        private Task<ISubscription?> SelectProjectInternalAsync(ISubscription? projectToTroubleshoot)
        {
            if (projectToTroubleshoot != null)
                return Task.FromResult<ISubscription?>(projectToTroubleshoot);

            IReadOnlyCollection<ISubscription> subscriptions = _subscriptionManager.GetAll();
            // With exactly one subscription it is chosen; with zero or several, null is returned
            // and no dialog opens.
            return Task.FromResult(subscriptions.Count == 1 ? subscriptions.First() : null);
        }

        private async Task<ISubscription?> SelectProjectAsync(ISubscription? projectToTroubleshoot = null)
        {
            if (_projectSelectionInProgress)
                return null;

            _projectSelectionInProgress = true;
            try
            {
                return await SelectProjectInternalAsync(projectToTroubleshoot);
            }
            finally
            {
                // The finally block clears the flag even if selection throws, so later requests
                // are not blocked.
                _projectSelectionInProgress = false;
            }

        }

        private void ViewModel_FixActionTaken(object? sender, TroublehsootingFixActionTakenEventArgs e)
        {
            IWindow? windowCongrats = null;

            bool relaunch;
            // Success shows an informational box whose OK button closes automatically after 10
            // seconds. RepairWorkspaceError shows OK and Cancel. Any other value throws.
            switch (e.FixAllResult)
            {
                case TroublehsootingFixActionTakenEventArgs.FixAllResultType.Success:
                    windowCongrats = new MessageBoxBuilder()
                        .AddTitle(Resources.TroubleshootingStartFixProcessTitle)
                        .AddSubTitle(Resources.TroubleshootingStartFixProcessSubTitle)
                        .AddText(Resources.TroubleshootingStartFixProcessDescription)
                        .AddOkButton(o => o.SetAutoClose(TimeSpan.FromSeconds(10d)))
                        .Build();
                    break;
                case TroublehsootingFixActionTakenEventArgs.FixAllResultType.RepairWorkspaceError:
                    windowCongrats = new MessageBoxBuilder()
                        .AddTitle(Resources.TroubelshootingFixAllErrorTitle)
                        .AddText(Resources.TroubelshootingFixAllErrorDescription)
                        .AddOkButton(okOptions => okOptions.SetText(Resources.TroubelshootingFixAllErrorOkButtonText))
                        .AddCancelButton(cancelOptions => cancelOptions.SetText(Resources.TroubelshootingFixAllErrorCancelButtonText))
                        .Build();
                    break;
                default:
                    throw new InvalidOperationException($"Unexpected {nameof(TroublehsootingFixActionTakenEventArgs)}.{nameof(TroublehsootingFixActionTakenEventArgs.FixAllResult)}: {e.FixAllResult}");
            }

            // A null window or any result other than true gives false.
            relaunch = windowCongrats?.ShowDialog() == true;
            // The relaunch flag changes only when the event asks for a relaunch; otherwise it
            // keeps the false set before this showing.
            if (e.RelaunchTroubleshootingDialog)
            {
                RelaunchTroubleshootingDialog = relaunch;
            }

            // Closing ends the modal ShowDialog in the loop and fires the Closed handler, which
            // releases the view model.
            _dialog?.Close();
        }

        private async void TroubleshootingDialog_Closed(object? sender, EventArgs e)
        {
            // Nulling _dialog makes a repeated Closed call do nothing and lets the next request
            // open a new dialog.
            if (_dialog != null)
            {
                _dialog.Closed -= TroubleshootingDialog_Closed;
                _dialog = null;

                if (_viewModel != null)
                {
                    _viewModel.FixActionTaken -= ViewModel_FixActionTaken;
                    // The view model field is cleared only after asynchronous disposal completes.
                    await _viewModel.DisposeAsync();
                    _viewModel = null;
                }
            }
        }
    }
}
