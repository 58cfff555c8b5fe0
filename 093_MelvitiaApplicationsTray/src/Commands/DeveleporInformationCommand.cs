/*
 * Declares the developer-information tray command: a shift-click legacy command that only passes
 * its id, command name, menu text and router to its base class.
 */
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    /// <summary>
    /// Developer Information Command
    /// </summary>
    class DeveleporInformationCommand : ShiftClickLegacyCommand
    {
        public DeveleporInformationCommand(ILegacyCommandRouter router) : base(CommandId.DeveloperInformation, "Tray.DeveloperInformation", Resources.DeveloperInformationMenuItemText, router)
        {
        }
    }
}
