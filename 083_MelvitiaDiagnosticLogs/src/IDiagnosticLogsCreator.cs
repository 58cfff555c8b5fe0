using System;

namespace Melvitia.DiagnosticLogs
{
    /// <summary>
    /// Writes the diagnostic logs zip; returns the collection failures (null when none).
    /// </summary>
    public interface IDiagnosticLogsCreator
    {
        Exception GenerateDiagnosticLogsZip(string fullPathDirLocation, string zipFileName);
    }
}
