/*
 * Supplies the Serilog setup for the tray: log directory, event log names, and whether to use
 * rolling logs. The constructor fixes a timestamped log file path and a single rolling log path.
 * The rolling size and count limits are read from feature flags on each call and fall back to 10
 * when unset or below 1. When the out-of-process interactive handler is configured, a test
 * framework logger is also created.
 */
using System.IO;
using Melvitia.Applications.Tray.Interfaces;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Applications.Tray.Utilities.Logging;
using Melvitia.Common.Utilities;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class TraySerilogSettings : ISerilogSettings
    {
        /// <summary>
        /// Also exposed through LogBaseName, so consumers use the same prefix as the timestamped
        /// file name.
        /// </summary>
        const string _logBaseName = "DesktopConnector-";
        const string _rollingBaseName = "DesktopConnector-Rolling";
        private const int _defaultRollingLogsFileSizeLimitMegabytes = 10;
        private const int _defaultRollingLogsFileCountLimit = 10;
        private readonly IFeatureFlags _featureFlags;
        
        public TraySerilogSettings(
            ITrayConfigurationSettings trayConfigurationSettings,
            IApplicationEventsInvoker applicationEventsInvoker,
            ISystem system,
            IFeatureFlags featureFlags)
        {
            Check.IsNotNull(trayConfigurationSettings, nameof(trayConfigurationSettings));
            Check.IsNotNull(applicationEventsInvoker, nameof(applicationEventsInvoker));
            Check.IsNotNull(system, nameof(system));
            Check.IsNotNull(featureFlags, nameof(featureFlags));

            _featureFlags = featureFlags;
            
            EventLogSource = "CDXTray";
            EventLogName = "ADSKCDX";
            // Read once at construction. A later change to the flag has no effect on this object.
            UseRollingLogs = featureFlags.UseRollingLogs;

            var now = system.DateTimeNow;
            // The time is formatted to the second as 14 digits, so each start writes its own file,
            // such as DesktopConnector-NNNNNNNNNNNNNN.log. Two instances built in the same second
            // would share a name.
            var logFileName = $"{_logBaseName}{now:yyyyMMddHHmmss}.log";
            // Has no timestamp, so every run uses the same rolling file path.
            var rollingLogFileName = $"{_rollingBaseName}.log";

            var logFilesDirectory = trayConfigurationSettings.LogFilesDirectory;

            LogFilesDirectory = logFilesDirectory;

            var logFileLocation = Path.Combine(logFilesDirectory, logFileName);

            LogFileLocation = new FilePath(logFileLocation);
            
            var rollingLogFileLocation = Path.Combine(logFilesDirectory, rollingLogFileName);
            RollingLogFileLocation = new FilePath(rollingLogFileLocation);

            var useOutOfProcessInteractiveHandler = trayConfigurationSettings.UseOutOfProcessInteractiveHandler;

            // Null when the setting is off. Consumers must allow for a missing test framework
            // logger.
            TestFrameworkLogger = useOutOfProcessInteractiveHandler
                ? new OopInteractiveHandler(applicationEventsInvoker)
                : null;
        }
        
        public FilePath RollingLogFileLocation { get; }
        
        public FilePath LogFileLocation { get; }
        public string LogFilesDirectory { get; }

        public string LogBaseName => _logBaseName;
        public string EventLogSource { get; }
        public string EventLogName { get; }
        public ITestFrameworkLogger TestFrameworkLogger { get; }
        
        public string DeleteNotificationsEventLogSource => "CDXDeleteNotifications";
        public string DeleteNotificationsEventLogName => "ADSKCDX Delete Notifications";

        public bool UseRollingLogs { get; }

        // Default of 10MB.
        internal static long RollingLogsFileSizeLimitBytesDefault => _defaultRollingLogsFileSizeLimitMegabytes * BytesPerMegabyte;  
        
        private const long BytesPerMegabyte = 1024L * 1024L;

        /// <summary>
        /// Rereads the feature flag on each call, unlike UseRollingLogs.
        /// </summary>
        public long? GetRollingLogsFileSizeLimitBytes()
        {
            var configuredLimitMegabytes = _featureFlags.RollingLogsFileSizeLimitMegabytes;
            // Null, 0, or negative values fall back to 10. For example, 0 gives 10 × 1,048,576 =
            // 10,485,760 bytes, and 25 gives 26,214,400. The int is widened to long before
            // multiplying, so large values do not overflow.
            var limitMegabytes = configuredLimitMegabytes.HasValue && configuredLimitMegabytes.Value >= 1
                ? configuredLimitMegabytes.Value
                : _defaultRollingLogsFileSizeLimitMegabytes;
            return limitMegabytes * BytesPerMegabyte;
        }

        // Default of 10.
        internal static int RollingLogsFileCountLimitDefault => _defaultRollingLogsFileCountLimit;
        
        /// <summary>
        /// Same fallback rule as the size limit: null or below 1 gives 10, and any value of 1 or
        /// more is used as is.
        /// </summary>
        public int GetRollingLogsFileCountLimit()
        {
            var configuredCountLimit = _featureFlags.RollingLogsFileCountLimit;
            return configuredCountLimit.HasValue && configuredCountLimit.Value >= 1
                ? configuredCountLimit.Value
                : _defaultRollingLogsFileCountLimit;
        }
    }
}
