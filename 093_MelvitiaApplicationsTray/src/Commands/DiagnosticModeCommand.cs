/*
 * Shift-click entry that routes CommandId.DiagnosticMode to the legacy item whose id is
 * "Tray.DiagnosticsMode", in the plural form.
 */
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal sealed class DiagnosticModeCommand : ShiftClickLegacyCommand
    {
        public DiagnosticModeCommand(ILegacyCommandRouter router) : base(
            CommandId.DiagnosticMode,
            "Tray.DiagnosticsMode",
            Resources.DiagnosticModeMenuItemText,
            router)
        {
        }
    }
}
