/*
 * Always-visible entry that routes CommandId.PrivacySettings to the legacy "Tray.PrivacySettings"
 * item, labelled with the customer involvement program resource text.
 */
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal class PrivacySettingsCommand : LegacyCommand
    {
        public PrivacySettingsCommand(ILegacyCommandRouter router) : base(
            CommandId.PrivacySettings,
            "Tray.PrivacySettings",
            Resources.CustomerInvolvementProgramMenuItemText,
            router)
        {
        }
    }
}
