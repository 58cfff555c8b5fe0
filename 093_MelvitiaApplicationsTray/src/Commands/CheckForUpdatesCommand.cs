/*
 * Check-for-updates menu entry built on ShiftClickLegacyCommand with the "Tray.CheckForUpdates"
 * key, localized text and the router.
 */
namespace Melvitia.Applications.Tray.Commands
{
    sealed class CheckForUpdatesCommand : ShiftClickLegacyCommand
    {
        public CheckForUpdatesCommand(ILegacyCommandRouter router) 
            : base(CommandId.CheckForUpdates, "Tray.CheckForUpdates", Properties.Resources.CheckForUpdatesMenuItemText, router)
        {
        }
    }
}
