namespace Melvitia.DiagnosticLogs
{
    /// <summary>
    /// The user-facing "collect diagnostic logs" command.
    /// </summary>
    public interface IDiagnosticLogsUICommand
    {
        void Execute();
    }
}
