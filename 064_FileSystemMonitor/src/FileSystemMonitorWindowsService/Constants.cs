namespace FileSystemMonitorWindowsService
{
    /// <summary>
    /// The Windows service's name (as its installer registers it) and the event log it writes to.
    /// </summary>
    internal static class Constants
    {
        internal const string ServiceName = "FileSystemMonitorService";

        internal const string ServiceNameLog = "FileSystemMonitorServiceLog";
    }
}
