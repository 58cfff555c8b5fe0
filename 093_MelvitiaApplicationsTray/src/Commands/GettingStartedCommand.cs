/*
 * Legacy-routed entry for "Tray.GettingStarted". Its IsVisible override always returns false, so
 * the entry exists but is never shown.
 */
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal class GettingStartedCommand : LegacyCommand
    {
        public GettingStartedCommand(ILegacyCommandRouter router) : base(
            CommandId.GettingStarted,
            "Tray.GettingStarted",
            Resources.LXMenuItemName ,
            router)
        {
        }

        public override bool IsVisible() => false;
    }
}
