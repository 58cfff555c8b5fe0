/*
 * Shift-click entry that routes CommandId.DeveloperInformation to the legacy
 * "Tray.DeveloperInformation" item, which it runs even while that item is hidden.
 */
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal sealed class DeveloperInformationCommand : ShiftClickLegacyCommand
    {
        public DeveloperInformationCommand(ILegacyCommandRouter router) : base(
            CommandId.DeveloperInformation,
            "Tray.DeveloperInformation",
            Resources.DeveloperInformationMenuItemText,
            router)
        {
        }
    }
}
