/*
 * Always-visible entry that routes CommandId.Help to the legacy "Tray.Help" item, labelled from
 * resources.
 */
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal class HelpCommand : LegacyCommand
    {
        public HelpCommand(ILegacyCommandRouter router) : base(
            CommandId.Help,
            "Tray.Help",
            Resources.HelpMenuItem,
            router)
        {
        }
    }
}
