/*
 * Routes commands that are identified by strings to a set of legacy tray menus, which Initialize
 * receives. The other members are then queried per command id for name, enablement, check state
 * and update availability, and Execute runs a command.
 */
using Melvitia.Applications.Tray.Utilities;

namespace Melvitia.Applications.Tray.Commands
{
    interface ILegacyCommandRouter
    {
        void Initialize(ITrayMenuItems legacyMenus);
        void RefreshState();

        string GetName(string commandId);
        bool CanExecute(string commandId);
        void Execute(string commandId);
        void ExecuteRegardlessOfVisibility(string commandId);
        bool IsChecked(string commandId);
        bool IsApplicationUpdateAvailable();
    }
}
