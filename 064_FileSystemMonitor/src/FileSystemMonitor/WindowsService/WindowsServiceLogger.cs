using System.Diagnostics;
using FileSystemMonitorWindowsService;

namespace FileSystemMonitor.WindowsService
{
    /// <summary>
    /// The windows service logger.
    /// </summary>
    internal static class WindowsServiceLogger
    {
        /// <summary>
        /// Ensures the event log source is registered for the service log.
        /// </summary>
        internal static void Initialize()
        {
            // Runs when the log is missing or the source is registered under a different log.
            if (!EventLog.Exists(Constants.ServiceNameLog) || EventLog.LogNameFromSourceName(Constants.ServiceName, ".") != Constants.ServiceNameLog)
            {
                // if log name doesn't match, recreate the event source
                if (EventLog.SourceExists(Constants.ServiceName))
                {
                    // A source belongs to one log only, so it must be removed before re-creation.
                    EventLog.DeleteEventSource(Constants.ServiceName);
                }

                EventLog.CreateEventSource(Constants.ServiceName, Constants.ServiceNameLog);
            }
        }
    }
}
