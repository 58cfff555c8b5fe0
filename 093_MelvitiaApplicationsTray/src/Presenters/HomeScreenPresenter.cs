/*
 * Keeps one home-screen dialog and its view model, creating the window lazily on the UI thread and
 * reusing it for later shows. PreWarm, Show and the attention handler share the _homeScreenDialog
 * field, which only UI-thread delegates write; whichever runs first creates the window, and later
 * calls reuse it through PrepareForReshow. Outstanding attention incidents bring the screen up
 * without its menu. Dispose unhooks that event, disposes the view model and queues the window's
 * close.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.HomeScreen;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Core.AttentionManager;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Presenters
{
    internal sealed class HomeScreenPresenter : IHomeScreenPresenter, IDisposable
    {
        private readonly HomeScreenViewModel _homeScreenViewModel;
        private readonly IUserInterfaceContext _userInterfaceContext;
        private readonly IAttentionManager _attentionManager;

        /// <summary>
        /// Stays null until the first PreWarm or Show block runs on the UI thread, and is never
        /// reset to null here, so the same window is reused from then on.
        /// </summary>
        private HomeScreenDialog? _homeScreenDialog;

        public HomeScreenPresenter(
            IApplicationHomeCommandOrganizer commandOrganizer,
            IUserInterfaceContext userInterfaceContext,
            ILegacyCommandRouter legacyCommandRouter,
            IAnalytics analytics,
            ILoginManager loginManager,
            IVirtualFileSystemMounter virtualFileSystemMounter,
            IHomeScreenDriveDisplayProvider homeScreenDriveDisplayProvider,
            IAttentionManager attentionManager,
            IActivityCommandRouter activityCommandRouter,
            IActiveDriveDecider activeDriveDecider,
            IShowUrlCommandFactory showUrlCommandFactory,
            ILogger logger
        )
        {
            commandOrganizer.IsNotNull(nameof(commandOrganizer));
            userInterfaceContext.IsNotNull(nameof(userInterfaceContext));
            legacyCommandRouter.IsNotNull(nameof(legacyCommandRouter));
            analytics.IsNotNull(nameof(analytics));
            loginManager.IsNotNull(nameof(loginManager));
            virtualFileSystemMounter.IsNotNull(nameof(virtualFileSystemMounter));
            homeScreenDriveDisplayProvider.IsNotNull(nameof(homeScreenDriveDisplayProvider));
            attentionManager.IsNotNull(nameof(attentionManager));
            activityCommandRouter.IsNotNull(nameof(activityCommandRouter));
            activeDriveDecider.IsNotNull(nameof(activeDriveDecider));
            showUrlCommandFactory.IsNotNull(nameof(showUrlCommandFactory));
            logger.IsNotNull(nameof(logger));

            _userInterfaceContext = userInterfaceContext;
            _attentionManager = attentionManager;

            _attentionManager.AttentionStatusChanged += AttentionManager_AttentionStatusChanged;

            _homeScreenViewModel = new HomeScreenViewModel(
                commandOrganizer,
                userInterfaceContext,
                legacyCommandRouter,
                loginManager,
                virtualFileSystemMounter,
                homeScreenDriveDisplayProvider,
                attentionManager,
                activityCommandRouter,
                activeDriveDecider,
                showUrlCommandFactory,
                logger
            );
        }

        private void AttentionManager_AttentionStatusChanged(object? sender, EventArgs e)
        {
            // Acts only while at least one incident is outstanding; a change that clears all
            // incidents leaves the window as it is.
            if (_attentionManager.GetAttentionIncidents().Any())
            {
                // Copied to a local so the UI-thread lambda reads the instance that was
                // null-checked here. With no window yet, or one the UI thread reports as not
                // Visible, Show runs with the menu suppressed; a visible window is left alone.
                var dlg = _homeScreenDialog;
                if (dlg == null || _userInterfaceContext.ExecuteOnUIThread(() => dlg.Visibility) != System.Windows.Visibility.Visible)
                    Show(showMenuOnHomeScreenOpen: false);
            }
        }

        public void PreWarm()
        {
            // Queued without waiting, so PreWarm returns before the window exists. The null check
            // inside keeps a window that Show already created, and the false menu flag is later
            // replaced by the one Show passes to PrepareForReshow.
            _userInterfaceContext.BeginExecuteOnUIThread(() =>
            {
                if (_homeScreenDialog == null)
                {
                    _homeScreenDialog = new HomeScreenDialog(_homeScreenViewModel, false);
                    _homeScreenDialog.SetupWpfWindowToHostInWinforms();
                }
            });
        }

        public ObservableCollection<IAnalyzableViewModel> AnalyzableViewModels => _homeScreenViewModel.AnalyzableViewModels;

        public void Show(bool showMenuOnHomeScreenOpen)
        {
            // The dialog's visibility is read on the UI thread, as Show may be called from another
            // thread; the UI-thread block below still handles a dialog that is not yet created.
            if (_userInterfaceContext.ExecuteOnUIThread(() => _homeScreenDialog?.Visibility == System.Windows.Visibility.Visible))
                return;

            // Runs synchronously on the UI thread, so Show returns only after the window has been
            // shown.
            _userInterfaceContext.ExecuteOnUIThread(() =>
            {
                if (_homeScreenDialog == null)
                {
                    _homeScreenDialog = new HomeScreenDialog(_homeScreenViewModel, showMenuOnHomeScreenOpen);
                    _homeScreenDialog.SetupWpfWindowToHostInWinforms();
                }
                else
                {
                    _homeScreenDialog.PrepareForReshow(showMenuOnHomeScreenOpen);
                }

                _homeScreenDialog.Show();
            });
        }

        public void Dispose()
        {
            // Unhooked first, so an attention change that arrives during teardown can no longer
            // call Show.
            _attentionManager.AttentionStatusChanged -= AttentionManager_AttentionStatusChanged;
            _homeScreenViewModel.Dispose();
            // Queued rather than awaited, so Dispose may return before the window has closed; the
            // null-conditional covers a presenter that never created its window.
            _userInterfaceContext.BeginExecuteOnUIThread(() =>
            {
                _homeScreenDialog?.Close();
            });
        }
    }
}
