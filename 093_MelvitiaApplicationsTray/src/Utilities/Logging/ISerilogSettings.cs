using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    /// <summary>
    /// Where and how the tray's Serilog logger writes.
    /// </summary>
    internal interface ISerilogSettings
    {
        FilePath RollingLogFileLocation { get; }
        FilePath LogFileLocation { get; }
        string LogFilesDirectory { get; }
        string EventLogSource { get; }
        string EventLogName { get; }
        ITestFrameworkLogger TestFrameworkLogger { get; }
        string DeleteNotificationsEventLogSource { get; }
        string DeleteNotificationsEventLogName { get; }
        bool UseRollingLogs { get; }
        long? GetRollingLogsFileSizeLimitBytes();
        int GetRollingLogsFileCountLimit();
    }
}
