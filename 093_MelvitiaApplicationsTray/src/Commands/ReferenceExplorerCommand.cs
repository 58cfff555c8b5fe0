/*
 * Legacy-routed entry that can also appear on a toolbar. It supplies a packed image as its icon
 * and uses resources for the toolbar label and tooltip. The menu name reuses the same label
 * resource as the toolbar.
 */
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal class ReferenceExplorerCommand : LegacyCommand
    {
        private const string IconSrc = "pack://application:,,,/Resources/Reference Explorer.png";

        public ReferenceExplorerCommand(ILegacyCommandRouter router)
            : base(
                CommandId.ReferenceExplorer,
                "Tray.ReferenceExplorer",
                Resources.CommandNameReferenceExplorer,
                router,
                IconSrc,
                Resources.CommandNameReferenceExplorer,
                Resources.ReferenceExplorerCommandToolbarToolTip)
        {
        }
    }
}
