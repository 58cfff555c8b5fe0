/*
 * Always-visible entry that routes CommandId.DiagnosticLogs to the legacy "Tray.DiagnosticLogs"
 * item and is named by a resource string.
 */
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal class DiagnosticLogsCommand : LegacyCommand
    {
        public DiagnosticLogsCommand(ILegacyCommandRouter router) : base(
            CommandId.DiagnosticLogs,
            "Tray.DiagnosticLogs",
            Resources.DiagnosticLogsMenuItemText,
            router)
        {
        }
    }
}
