/*
 * Checkable legacy command routed under "Tray.SwitchOfflineStatus"; unlike the other legacy
 * commands here, it passes no menu text to LegacyCommand.
 */
namespace Melvitia.Applications.Tray.Commands
{
    sealed class OfflineCommand : LegacyCommand
    {
        public OfflineCommand(ILegacyCommandRouter router) : base(
            CommandId.Offline,
            "Tray.SwitchOfflineStatus",
            router)
        {
        }

        public override bool IsCheckable
        {
            get
            {
                return true;
            }
        }
    }
}
