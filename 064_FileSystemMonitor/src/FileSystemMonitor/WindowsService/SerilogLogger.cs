using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Configuration;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Json;
using Serilog.Sinks.File;
using ILogger = Autodesk.Common.Logging.ILogger;

namespace FileSystemMonitor.WindowsService
{
    /// <summary>
    /// Serilog implementation of ILogger
    /// </summary>
    internal class SerilogLogger : ILogger
    {
        private readonly Serilog.ILogger _serilog = Serilog.Log.Logger;

        private readonly HashSet<string> _tags = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _contextProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private readonly LoggingLevelSwitch _fileLevelSwitch = new LoggingLevelSwitch(LogEventLevel.Information) { MinimumLevel = LogEventLevel.Debug };

        private bool _fileLevelLoggingEnabled = true;

        private bool? _isFileLoggingEnabled = null;
        private LogEventLevel? _logLevel = null;

        /// <summary>
        /// Whether to send Filter Driver messaes to Viewer.
        /// </summary>
        public static bool SendFilterDriverMessagesToViewer
        {
            get
            {
                bool enableViewer = false;
                var config = GetLoggingConfiguration();
                if (config != null)
                {
                    var sendFilterDriverMessagesToViewer = config.AppSettings.Settings["FSM.Logging.SendFilterDriverMessagesToViewer"]?.Value;
                    if (String.IsNullOrWhiteSpace(sendFilterDriverMessagesToViewer))
                    {
                        enableViewer = false;
                    }
                    else
                    {
                        enableViewer = string.Equals(sendFilterDriverMessagesToViewer, "true", StringComparison.OrdinalIgnoreCase);
                    }
                }
                return enableViewer;
            }
        }
        /// <summary>
        /// Logger contructor 
        /// </summary>
        /// <param name="logFileLocation">Path to log file,.</param>
        /// <param name="eventLogSource">Windows EventLog source.</param>
        /// <param name="eventLogName">Windows EventLog name.</param>
        public SerilogLogger(Autodesk.Common.IO.FilePath logFileLocation, string eventLogSource, string eventLogName)
        {
            _fileLevelLoggingEnabled = IsFileLoggingExternallyEnabled;
            _fileLevelSwitch.MinimumLevel = LogLevel;
            _serilog = new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .Enrich.WithThreadId()
                .WriteTo.Logger(lc =>
                {
                    WriteToFileConfiguration(lc, logFileLocation);
                })
                .WriteTo.Logger(lc =>
                {
                    WriteToEventLogConfiguration(lc, eventLogSource, eventLogName);
                })
                .CreateLogger();
        }

        /// <summary>
        /// Logger copy contructor with ability to modify tags and context properties. 
        /// </summary>
        /// <param name="sourceLogger">Logger to be copied.</param>
        /// <param name="tags">Collection of new logger tags.</param>
        /// <param name="contextProperties">Collection of new logger context properties.</param>
        private SerilogLogger(SerilogLogger sourceLogger, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> contextProperties)
        {
            if (sourceLogger == null) throw new ArgumentNullException(nameof(sourceLogger));

            _serilog = sourceLogger._serilog;

            if (contextProperties != null)
            {
                foreach (var property in contextProperties)
                {
                    _contextProperties[property.Key] = property.Value;
                }
            }
            foreach (var property in sourceLogger._contextProperties)
            {
                if (!_contextProperties.ContainsKey(property.Key))
                {
                    _contextProperties[property.Key] = property.Value;
                }
            }

            tags = tags ?? Enumerable.Empty<string>();
            _tags = new HashSet<string>(sourceLogger._tags.Union(tags), StringComparer.OrdinalIgnoreCase);
        }

        public void ConfigureLogLevels(bool enableLogging, string logLevel)
        {

            if (Enum.TryParse(logLevel, out LogEventLevel enumLevel))
            {
                _logLevel = enumLevel;
                _fileLevelSwitch.MinimumLevel = enumLevel;
                _fileLevelLoggingEnabled = enableLogging;
            }
            else
            {
                Log(LogType.Error, Tags.Configuration, null, "Illegal logging configuration: {LogLevel}", logLevel);
            }

        }

        private void WriteToFileConfiguration(LoggerConfiguration loggerConfiguration, Autodesk.Common.IO.FilePath logFileLocation)
        {
            loggerConfiguration
                .MinimumLevel.ControlledBy(_fileLevelSwitch)
                .Filter.ByExcluding(FileLogExclusionFilter)
                .WriteTo.File(
                    formatter: new JsonFormatter(),
                    path: logFileLocation,
                    rollingInterval: RollingInterval.Infinite,
                    shared: true,
                    flushToDiskInterval: TimeSpan.FromSeconds(2),
                    retainedFileCountLimit: 31
                    );
        }

        private bool FileLogExclusionFilter(LogEvent logEvent)
        {
            return !_fileLevelLoggingEnabled;
        }

        private static void WriteToEventLogConfiguration(LoggerConfiguration loggerConfiguration, string eventLogSource, string eventLogName)
        {
            loggerConfiguration
                .Filter.ByExcluding(EventLogExclusionFilter)
                .WriteTo.EventLog(
                    formatter: new EventLogFormatter(),
                    source: eventLogSource,
                    logName: eventLogName);
        }


        private static bool EventLogExclusionFilter(LogEvent logEvent)
        {
            bool excludeLog = true;

            string logTags = logEvent.Properties["Tags"].ToString(string.Empty, CultureInfo.InvariantCulture);
            var eventLogTags = new[] { "EventLog" };

            if (logEvent.Exception != null || logEvent.Level == LogEventLevel.Fatal || logEvent.Level == LogEventLevel.Error || (!string.IsNullOrEmpty(logTags) && Array.Exists(eventLogTags, logTags.Contains)))
            {
                excludeLog = false;
            }

            return excludeLog;
        }

        public void Log(LogType logType, string messageTemplate, params object[] propertyValues)
        {
            Log(logType, null, null, null, messageTemplate, propertyValues);
        }

        public void Log(LogType logType, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
        {
            Log(logType, null, customProperties, null, messageTemplate, propertyValues);
        }

        public void Log(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
        {
            Log(logType, tags, customProperties, null, messageTemplate, propertyValues);
        }

        public void Log(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, params object[] propertyValues)
        {
            Serilog.ILogger logger = _serilog;

            HashSet<string> combinedTags = new HashSet<string>(_tags, StringComparer.OrdinalIgnoreCase);
            if (tags != null)
            {
                combinedTags.UnionWith(tags);
            }
            logger = logger.ForContext("Tags", string.Join(",", combinedTags), destructureObjects: false);

            if (customProperties != null)
            {
                foreach (var property in customProperties)
                {
                    logger = logger.ForContext(property.Key, property.Value, destructureObjects: false);
                }
            }
            foreach (var property in _contextProperties)
            {
                logger = logger.ForContext(property.Key, property.Value, destructureObjects: false);
            }

            switch (logType)
            {
                case LogType.Debug:
                    logger.Debug(ex, messageTemplate, propertyValues);
                    break;
                case LogType.Error:
                    logger.Error(ex, messageTemplate, propertyValues);
                    break;
                case LogType.Fatal:
                    logger.Fatal(ex, messageTemplate, propertyValues);
                    break;
                case LogType.Info:
                    logger.Information(ex, messageTemplate, propertyValues);
                    break;
                case LogType.Verbose:
                    logger.Verbose(ex, messageTemplate, propertyValues);
                    break;
                case LogType.Warn:
                    logger.Warning(ex, messageTemplate, propertyValues);
                    break;
            }
        }

        public ILogger CreateContextLogger(IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> contextProperties)
        {
            return new SerilogLogger(this, tags, contextProperties);
        }

        /// <summary>
        /// Creates a copy of this logger with the copied values taking precedence.
        /// </summary>
        /// <param name="sourceLogger">Source logger.</param>
        /// <returns>Merged logger.</returns>
        public ILogger MergeLoggers(ILogger sourceLogger)
        {
            if (sourceLogger is SerilogLogger serilogLogger)
            {
                return new SerilogLogger(serilogLogger, _tags, _contextProperties);
            }
            else
            {
                return new SerilogLogger(this, null, null);
            }
        }

        public IPerformanceLog CreatePerformanceLog(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
        {
            return new PerformanceLog(this, logType, tags, customProperties, messageTemplate, propertyValues);
        }

        /// <summary>
        /// Get logging configuration
        /// </summary>
        /// <returns></returns>
        public static Configuration GetLoggingConfiguration()
        {
            Configuration config = null;
            string exeConfigPath = ExeConfigurationManager.GetExpandedPathFromAppSetting("FSM.Logging.Config", false);
            if (System.IO.File.Exists(exeConfigPath))
            {
                var configMap = new ExeConfigurationFileMap
                {
                    ExeConfigFilename = exeConfigPath
                };

                config = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);
            }

            return config;
        }

        /// <summary>
        /// Whether logging to file should be enabled.
        /// </summary>
        public bool IsFileLoggingExternallyEnabled
        {
            get
            {
                if (_isFileLoggingEnabled != null) return _isFileLoggingEnabled.Value;

                bool isEnabled = false;
                bool isDebugBuild = false;
#if DEBUG
                isDebugBuild = true;
#endif
                var config = GetLoggingConfiguration();
                if (config != null)
                {
                    var enabled = config.AppSettings.Settings["FSM.Logging.Enabled"]?.Value;
                    if (enabled == null || String.IsNullOrWhiteSpace(enabled))
                    {
                        isEnabled = false;
                    }
                    else if ((enabled.Equals("DebugOnly", StringComparison.OrdinalIgnoreCase) && isDebugBuild) || enabled.Equals("true", StringComparison.OrdinalIgnoreCase))
                    {
                        isEnabled = true;
                    }
                    else
                    {
                        isEnabled = false;
                    }
                }

                _isFileLoggingEnabled = isEnabled;
                return isEnabled;
            }
        }

        /// <summary>
        /// Log level from configuration.
        /// </summary>
        public LogEventLevel LogLevel
        {
            get
            {

                if (_logLevel != null) return _logLevel.Value;

                LogEventLevel logLevel = LogEventLevel.Debug;
                var config = GetLoggingConfiguration();
                if (config != null)
                {
                    var configLogLevel = config.AppSettings.Settings["FSM.Logging.Level"]?.Value;
                    if (!String.IsNullOrWhiteSpace(configLogLevel))
                    {
                        Enum.TryParse(configLogLevel, out logLevel);
                    }
                }

                _logLevel = logLevel;
                return logLevel;
            }
        }
    }
}
