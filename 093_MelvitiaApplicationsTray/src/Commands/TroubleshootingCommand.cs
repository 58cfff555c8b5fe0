/*
 * Toolbar and menu command that opens the troubleshooting dialog through the presenter. It is
 * visible whenever any drive is mounted, but enabled only when the active drive type has a
 * subscribed entry in the subscription manager. Because that result can change once subscriptions
 * finish initializing, the constructor subscribes to the manager's initialization-ended event and
 * re-raises CanExecuteChanged on the UI thread. Dispose removes that handler.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Autodesk.Extensions;

using Melvitia.Applications.Tray.Dialogs.HomeScreen;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Drive;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Troubleshooting;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Commands
{
    internal sealed class TroubleshootingCommand : RenderedAsyncCommand, IDisposable
    {
        private readonly ITroubleshootingPresenter _presenter;
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly IUserInterfaceContext _uiContext;
        private readonly IActiveDriveDecider _activeDriveDecider;
        private readonly IDriveSelector _driveSelector;

        private const string IconSrc = @"pack://application:,,,/Resources/Troubleshooting Tool.png";

        public TroubleshootingCommand(
            ISubscriptionManager subscriptionManager,
            ITroubleshootingPresenter presenter,
            IUserInterfaceContext uiContext,
            IActiveDriveDecider activeDriveDecider,
            IDriveSelector driveSelector
        ) : base(CommandId.Troubleshooting, Resources.CommandNameTroubleshooting, iconSource: IconSrc, toolbarDisplayName: Resources.TroubleshootingCommandToolbarDisplayName, toolbarToolTip: Resources.TroubleshootingToolCommandToolbarToolTip)
        {
            Check.IsNotNull(presenter, nameof(presenter));
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            Check.IsNotNull(uiContext, nameof(uiContext));
            Check.IsNotNull(activeDriveDecider, nameof(activeDriveDecider));
            Check.IsNotNull(driveSelector, nameof(driveSelector));

            _presenter = presenter;
            _subscriptionManager = subscriptionManager;
            _uiContext = uiContext;
            _activeDriveDecider = activeDriveDecider;
            _driveSelector = driveSelector;

            _subscriptionManager.SubscriptionInitializationEnded += NotifyCanExecuteChanged;
        }

        public override Task ExecuteAsync(object parameter)
        {
            // Passes null as the dialog argument. The returned task is what Execute awaits.
            return _presenter.ShowTroubleshootingDialogAsync(null);
        }

        public override bool CanExecute(object parameter)
        {
            var activeDriveType = _activeDriveDecider.GetActiveDriveType();

            // A null or empty drive type means there is no active drive, so nothing can match and
            // the command stays disabled.
            if (string.IsNullOrEmpty(activeDriveType))
            {
                return false;
            }

            // Drive types are compared with string equality, which is ordinal and case-sensitive.
            return _subscriptionManager
                .GetAll()
                .Subscribed()
                .Any(s => s.DriveType == activeDriveType);
        }

        public override bool IsVisible()
        {
            var mountedDrives = _driveSelector.GetMountedDrives();
            // Visibility depends only on mounted drives, so the item can be visible but disabled.
            return mountedDrives.Any();
        }

        private void NotifyCanExecuteChanged(object sender, EventArgs e)
        {
            RaiseCanExecuteChanged(_uiContext);
        }

        public void Dispose()
        {
            // Without this, the subscription manager keeps a reference to the command and keeps
            // raising its handler.
            _subscriptionManager.SubscriptionInitializationEnded -= NotifyCanExecuteChanged;
        }
    }
}
