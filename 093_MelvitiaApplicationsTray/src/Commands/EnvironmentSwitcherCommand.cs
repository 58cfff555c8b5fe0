/*
 * Shift-click entry that routes CommandId.EnvironmentSwitcher to the legacy
 * "Tray.EnvironmentSwitcher" item, using a fixed English name instead of a resource.
 */
namespace Melvitia.Applications.Tray.Commands
{
    internal sealed class EnvironmentSwitcherCommand : ShiftClickLegacyCommand
    {
        public EnvironmentSwitcherCommand(ILegacyCommandRouter router) : base(
            CommandId.EnvironmentSwitcher,
            "Tray.EnvironmentSwitcher",
            "Environment Switcher",
            router)
        {
        }
    }
}
