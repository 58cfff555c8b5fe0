/*
 * Declares the About menu command, handing its id, the "Tray.About" key, localized text and router
 * to LegacyCommand.
 */
namespace Melvitia.Applications.Tray.Commands
{
    internal class AboutCommand : LegacyCommand
    {
        public AboutCommand(ILegacyCommandRouter router)
            : base(CommandId.About,
                "Tray.About",
                Properties.Resources.AboutMenuItem,
                router)
        {
        }
    }
}
