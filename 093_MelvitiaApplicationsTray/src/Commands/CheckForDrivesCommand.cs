/*
 * Legacy menu command with id CheckForDrives, routed under the "Tray.RefreshDrives" key with the
 * refresh-drives menu text.
 */
namespace Melvitia.Applications.Tray.Commands
{
    class CheckForDrivesCommand : LegacyCommand
    {
        public CheckForDrivesCommand(ILegacyCommandRouter router) : base(CommandId.CheckForDrives, "Tray.RefreshDrives", Properties.Resources.RefreshDrivesMenuText, router)
        {

        }
    }
}
