/*
 * Keeps at most one connecting-projects dialog open over a single view model that outlives every
 * dialog. Pending-work calls go straight to that view model, so a dialog opened later still sees
 * the current state. Show brings an open dialog forward instead of creating a second one.
 */
using Melvitia.Applications.Tray.Dialogs.ConnectingProjects;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Applications.Tray.Presenters
{
    internal class ConnectingProjectsPresenter : IConnectingProjectsPresenter
    {
        private readonly ConnectingProjectsViewModel _viewModel;
        private ConnectingProjectsDialog? _dialog;

        public ConnectingProjectsPresenter(IUserInterfaceContext userInterfaceContext, IVirtualFileSystemLocator virtualFileSystemLocator, ISubscriptionManager subscriptionManager, IShowUrlCommandFactory showUrlCommandFactory)
        {
            _viewModel = new ConnectingProjectsViewModel(userInterfaceContext, virtualFileSystemLocator, subscriptionManager, showUrlCommandFactory);
        }

        public void SetPendingWork()
        {
            _viewModel.SetPendingWork();
        }

        public void ClearPendingWork()
        {
            _viewModel.ClearPendingWork();
        }

        public void Show()
        {
            if (_dialog != null)
            {
                _dialog.Activate();
                return;
            }

            _dialog = new ConnectingProjectsDialog(_viewModel);
            WpfWinformsInterop.SetupWpfWindowToHostInWinforms(_dialog);
            // Clearing the field on close is what lets the next Show build a new dialog; without
            // it Show would keep calling Activate on the closed window.
            _dialog.Closed += (sender, e) => _dialog = null;
            _dialog.Show();
        }
    }
}
