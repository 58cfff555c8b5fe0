/*
 * Parameterless command that runs the diagnostic logs action.
 */
namespace Melvitia.Applications.Tray.Utilities
{
    internal interface IDiagnosticLogsCommand
    {
        void Execute();
    }
}
