/*
 * Opens the pending actions dialog by delegating to the legacy bridge, and the command can always
 * execute.
 */
using Melvitia.Applications.Tray.Dialogs.HomeScreen.LegacyConnectorDisplay;

namespace Melvitia.Applications.Tray.Commands
{
    class LaunchPendingActionsDialogCommand : Command
    {
        private readonly ILegacyPendingActionsBridge _legacyPendingActionsBridge;

        /// <summary>
        /// Internal, so only code in this assembly can create it.
        /// </summary>
        internal LaunchPendingActionsDialogCommand(ILegacyPendingActionsBridge legacyPendingActionsBridge)
        {
            _legacyPendingActionsBridge = legacyPendingActionsBridge;
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            _legacyPendingActionsBridge.LaunchPendingActionsDialog();
        }
    }
}
