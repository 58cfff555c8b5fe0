using System.Drawing;

namespace Melvitia.DiagnosticLogs
{
    /// <summary>
    /// Makes the diagnostic logs command for one product's logs folder, name and icon.
    /// </summary>
    public interface IDiagnosticLogsUICommandFactory
    {
        IDiagnosticLogsUICommand Create(string diagnosticLogsDir, string productName, Icon icon);
    }
}
