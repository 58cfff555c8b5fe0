/*
 * Builds a Serilog pipeline that sends each event to a plain JSON file, a size-rolled JSON file,
 * two Windows event logs, an Adp sink and an optional test-framework sink, each behind its own
 * filter, and exposes it through the tray logger interface. The public constructor removes empty
 * log files and the previous log file, reads the file-logging settings, then builds the pipeline.
 * Child loggers made by CreateContextLogger or MergeLoggers share that pipeline and only add tags
 * and context properties. Every Log overload ends in the full overload. That overload joins tags
 * into one comma-separated "Tags" property, which GetTags and the sink filters later split or
 * search.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Common.Utilities;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Sinks.File;
using Directory = System.IO.Directory;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1008:Opening parenthesis must be preceded by a space",
        Justification = "Reviewed.")]
    internal sealed class SerilogLogger : ITrayLogger
    {
        private readonly ISerilogSettings _serilogSettings;
        private readonly Serilog.ILogger _serilog;
        private readonly ITestFrameworkLogger _testFrameworkLogger;
        private readonly PerformanceLogFactory _performanceLogFactory;

        /// <summary>
        /// Tags added to every event from this logger; they are compared case-insensitively, so
        /// "IO" and "io" count as one tag.
        /// </summary>
        private readonly HashSet<string> _tags =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Properties attached to every event from this logger; keys are case-insensitive, which
        /// also lets GetExecutionId find "ExecutionId" under any casing.
        /// </summary>
        private readonly Dictionary<string, string> _contextProperties =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Copied from the settings at construction; both file sinks read it on every event to
        /// decide which one of them writes.
        /// </summary>
        private readonly bool _useRollingFileSink;

        /// <summary>
        /// Minimum level shared by both file sinks; because the sinks hold this switch, changing
        /// MinimumLevel later takes effect on the next event without rebuilding the pipeline.
        /// </summary>
        private readonly LoggingLevelSwitch _fileLevelSwitch = new LoggingLevelSwitch
        {
            MinimumLevel = TrayConfigurationSettings.Instance.LogLevel
        };

        /// <summary>
        /// Read by FileLogExclusionFilter on each event, so ConfigureLogLevels can turn plain-file
        /// output off or on at run time.
        /// </summary>
        private bool _fileLevelLoggingEnabled = true;

        public SerilogLogger(ISerilogSettings serilogSettings,
            PerformanceLogFactory performanceLogFactory)
        {
            Check.IsNotNull(serilogSettings, nameof(serilogSettings));
            Check.IsNotNull(performanceLogFactory, nameof(performanceLogFactory));

            _serilogSettings = serilogSettings;

           
            // Runs before the logger exists, so nothing found here can be logged; empty files from
            // earlier runs are removed before the current log file is touched.
            TryCleanEmptyLogFiles();
            
            //Verify if we are able to delete the old log file before we setup the logger
            var unableToDeleteOldLogFile =  !TryDeleteExistingLogFile(_serilogSettings.LogFileLocation);

            _fileLevelLoggingEnabled = TrayConfigurationSettings.Instance.IsFileLoggingEnabled;
            _testFrameworkLogger = _serilogSettings.TestFrameworkLogger;
            _performanceLogFactory = performanceLogFactory;
            _useRollingFileSink = _serilogSettings.UseRollingLogs;

            // With rolling logs, any configured level other than Verbose is replaced by
            // Information, so a configured Warning becomes Information. Verbose is left alone
            // because it routes output to the plain file sink instead.
            if (_serilogSettings.UseRollingLogs &&
                _fileLevelSwitch.MinimumLevel != LogEventLevel.Verbose)
            {
                _fileLevelSwitch.MinimumLevel = LogEventLevel.Information;
            }

            // Built only after every field the sink filters read has been set, since the filter
            // lambdas capture this instance.
            _serilog = CreateSerilogLogger();
            
            // Reported only now because Log writes through _serilog, which did not exist when the
            // deletion was tried.
            if (unableToDeleteOldLogFile)
            {
                Log(LogType.Error, new[] { "Initialization", "IO", "Diagnostics" }, null,
                    "Unable to delete log file {FileName}", _serilogSettings.LogFileLocation);
            }
        }

        private static bool TryDeleteExistingLogFile(FilePath logFileLocation)
        {
            if (!System.IO.File.Exists(logFileLocation))
            {
                return false;
            }

            return Autodesk.Common.IO.File.SafeDelete(logFileLocation);
        }

        private void TryCleanEmptyLogFiles()
        {
            // Candidates are files in the top level of the log directory that share the log file's
            // extension, compared case-insensitively. For example, with a log file ending in .log,
            // an empty old.LOG is deleted and a non-empty one is kept.
            string logExtension = Path.GetExtension(_serilogSettings.LogFileLocation);
            string searchDirectory = _serilogSettings.LogFilesDirectory;
            if (!Directory.Exists(searchDirectory))
            {
                return;
            }

            IEnumerable<string> files = Directory.EnumerateFiles(searchDirectory, "*", SearchOption.TopDirectoryOnly).Where(path => string.Equals(Path.GetExtension(path), logExtension, StringComparison.OrdinalIgnoreCase));
            // The query is lazy, so each file's length is read while the loop below runs.
            files = files.Where(path =>
            {
                FileInfo fileInfo = new FileInfo(path);
                return fileInfo.Length == 0;
            });
            foreach (string file in files)
            {
                Autodesk.Common.IO.File.SafeDelete(file);
            }
        }

        private Serilog.ILogger CreateSerilogLogger()
        {
            // The root level is Verbose so every event reaches all six sub-loggers; each
            // sub-logger then applies its own level switch or filter, so one event can land in
            // several sinks.
            Serilog.ILogger serilog =
                new LoggerConfiguration().MinimumLevel.Verbose().Enrich.WithThreadId().WriteTo
                    .Logger(WriteToRollingFileConfiguration, LogEventLevel.Verbose)
                    .WriteTo.Logger(WriteToFileConfiguration, LogEventLevel.Verbose)
                    .WriteTo.Logger(lc => WriteToEventLogConfiguration(lc,
                        _serilogSettings.EventLogSource, _serilogSettings.EventLogName),
                        LogEventLevel.Verbose)
                    .WriteTo.Logger(lc =>
                        WriteToDeleteNotificationsEventLogConfiguration(lc,
                            _serilogSettings.DeleteNotificationsEventLogSource,
                            _serilogSettings.DeleteNotificationsEventLogName),
                        LogEventLevel.Verbose).WriteTo
                    .Logger(WriteToAdpConfiguration, LogEventLevel.Verbose)
                    .WriteTo.Logger(WriteToTestFrameworkConfiguration, LogEventLevel.Verbose)
                    .CreateLogger();

            return serilog;
        }

        /// <summary>
        /// Builds a child that shares the parent's settings, Serilog pipeline and performance log
        /// factory, so the root's sinks and filters apply to it; only tags and context properties
        /// differ.
        /// </summary>
        private SerilogLogger(SerilogLogger sourceLogger, IEnumerable<string>? tags,
            IEnumerable<KeyValuePair<string, string>>? contextProperties)
        {
            Check.IsNotNull(sourceLogger, nameof(sourceLogger));

            _serilogSettings = sourceLogger._serilogSettings;
            _serilog = sourceLogger._serilog;
            _performanceLogFactory = sourceLogger._performanceLogFactory;

            if (contextProperties != null)
            {
                foreach (KeyValuePair<string, string> kvp in contextProperties)
                {
                    _contextProperties[kvp.Key] = kvp.Value;
                }
            }

            // The source's properties are copied after the new ones, but only for keys not already
            // set, so the new value wins when a key appears in both.
            foreach (KeyValuePair<string, string> kvp in sourceLogger._contextProperties)
            {
                if (!_contextProperties.ContainsKey(kvp.Key))
                {
                    _contextProperties[kvp.Key] = kvp.Value;
                }
            }

            // A null tag list is treated as empty, so the child simply inherits the parent's tags;
            // the union keeps the case-insensitive comparer.
            tags ??= Array.Empty<string>();
            _tags = new HashSet<string>(sourceLogger._tags.Union(tags),
                StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The level string is parsed case-sensitively, so it must match a LogEventLevel name such
        /// as "Warning". Input such as "warning" fails, logs a configuration error and leaves both
        /// the level and the enabled flag unchanged.
        /// </summary>
        public void ConfigureLogLevels(bool enableLogging, string logLevel)
        {
            if (Enum.TryParse(logLevel, out LogEventLevel level))
            {
                _fileLevelSwitch.MinimumLevel = level;
                _fileLevelLoggingEnabled = enableLogging;
            }
            else
            {
                Log(LogType.Error, Melvitia.Common.Utilities.Tags.Configuration, null,
                    "Illegal logging configuration: {LogLevel}", logLevel);
            }
        }

        #region Log sink configurations

        private void WriteToFileConfiguration(LoggerConfiguration loggerConfiguration)
        {
            // An event passes only if it is at or above the switch level, file logging is enabled,
            // and the rolling sink is not active; the second filter drops everything when rolling
            // logs are on and the level is not Verbose.
            loggerConfiguration.MinimumLevel.ControlledBy(_fileLevelSwitch)
              .Filter.ByExcluding(FileLogExclusionFilter).Filter.ByExcluding(_ => _useRollingFileSink && _fileLevelSwitch.MinimumLevel != LogEventLevel.Verbose)
               .WriteTo.File(
                   new Serilog.Formatting.Json.JsonFormatter(),
                   _serilogSettings.LogFileLocation,
                   shared: true,
                   flushToDiskInterval: TimeSpan.FromSeconds(2));
        }


        /// <summary>
        /// Mirror of the plain file filter: this sink writes only when rolling logs are on and the
        /// level is not Verbose, so at most one of the two file sinks takes an event. Example:
        /// rolling on at Information writes here, and switching to Verbose at run time moves output
        /// to the plain file.
        /// </summary>
        private void WriteToRollingFileConfiguration(LoggerConfiguration loggerConfiguration)
        {
            loggerConfiguration.MinimumLevel.ControlledBy(_fileLevelSwitch)
                .Filter.ByExcluding(_ =>
                    !_useRollingFileSink || _fileLevelSwitch.MinimumLevel == LogEventLevel.Verbose)
                .WriteTo.File(
                    new Serilog.Formatting.Json.JsonFormatter(),
                    _serilogSettings.RollingLogFileLocation,
                    fileSizeLimitBytes: _serilogSettings.GetRollingLogsFileSizeLimitBytes(),
                    rollOnFileSizeLimit: true,
                    flushToDiskInterval: TimeSpan.FromSeconds(2),
                    retainedFileCountLimit: _serilogSettings.GetRollingLogsFileCountLimit(),
                    shared: true);
        }

        /// <summary>
        /// Ignores the event and depends only on the enabled flag, so it drops either all events or
        /// none.
        /// </summary>
        private bool FileLogExclusionFilter(LogEvent logEvent)
        {
            return !_fileLevelLoggingEnabled;
        }

        private static void WriteToEventLogConfiguration(LoggerConfiguration loggerConfiguration,
            string eventLogSource, string eventLogName)
        {
            loggerConfiguration.Filter.ByExcluding(EventLogExclusionFilter).WriteTo.EventLog(
                new EventLogFormatter(),
                eventLogSource, eventLogName);
        }

        private static void WriteToDeleteNotificationsEventLogConfiguration(
            LoggerConfiguration loggerConfiguration, string eventLogSource, string eventLogName)
        {
            // Unlike the other sinks, this one is opt-in: only events whose Tags include
            // DeleteNotifications reach this event log.
            loggerConfiguration.Filter.ByIncludingOnly(DeleteNotificationsEventLogInclusionFilter)
                .WriteTo.EventLog(
                    new EventLogFormatter(),
                    eventLogSource, eventLogName);
        }

        /// <summary>
        /// Returns true to drop an event. The main event log keeps events whose Tags text contains
        /// ComponentLifecycle, EventLog or SSO at any level, Warning events that carry an
        /// exception, and every Error or Fatal event. Example: an untagged Information event is
        /// dropped, and so is a Warning without an exception.
        /// </summary>
        private static bool EventLogExclusionFilter(LogEvent logEvent)
        {
            bool isValid = true;

            //Tag-based Exclusions
            string tags = string.Empty;
            if (logEvent.Properties.TryGetValue("Tags", out LogEventPropertyValue? tagsPropertyValue))
            {
                // The whole rendered property is searched as text rather than split as in GetTags,
                // so the check below is a case-sensitive substring test on it.
                tags = tagsPropertyValue.ToString(string.Empty, CultureInfo.InvariantCulture);
            }
            string[] tagList = new [] {"ComponentLifecycle", "EventLog", "SSO" };
            if ((!string.IsNullOrEmpty(tags) && Array.Exists(tagList, tags.Contains))
                || (logEvent.Exception != null && (logEvent.Level == LogEventLevel.Error || logEvent.Level == LogEventLevel.Fatal || logEvent.Level == LogEventLevel.Warning))
                || (logEvent.Exception == null && (logEvent.Level == LogEventLevel.Error || logEvent.Level == LogEventLevel.Fatal)))
            {
                isValid = false;
            }

            return isValid;
        }

        private static bool DeleteNotificationsEventLogInclusionFilter(LogEvent logEvent)
        {
            // GetTags splits the comma list, so this matches whole tag names, case-insensitively.
            var tags = GetTags(logEvent);
            return tags.Contains("DeleteNotifications");
        }

        private static void WriteToAdpConfiguration(LoggerConfiguration loggerConfiguration)
        {
            loggerConfiguration.Filter.ByExcluding(AdpExclusionFilter).WriteTo.SerilogAdpSink();
        }

        /// <summary>
        /// Returns true to drop. With an exception, Warning, Error and Fatal are kept. Without one,
        /// an event carrying an AdpReport property is kept at any level, and otherwise only Error
        /// and Fatal pass. Example: Information with AdpReport passes, while a plain Warning is
        /// dropped.
        /// </summary>
        private static bool AdpExclusionFilter(LogEvent logEvent)
        {
            if (logEvent.Exception != null)
            {
                return (logEvent.Level != LogEventLevel.Error && logEvent.Level != LogEventLevel.Fatal && logEvent.Level != LogEventLevel.Warning);
            }

            if (IsAdpReport(logEvent))
                return false;

            return (logEvent.Level != LogEventLevel.Error && logEvent.Level != LogEventLevel.Fatal);
        }

        private static bool IsAdpReport(LogEvent logEvent)
        {
            // Only the presence of the property matters, not its value.
            if (logEvent.Properties.TryGetValue("AdpReport", out LogEventPropertyValue? _))
            {
                return true;
            }

            return false;
        }

        private void WriteToTestFrameworkConfiguration(LoggerConfiguration loggerConfiguration)
        {
            // Without a test-framework logger this sub-logger gets no sink, so events routed to it
            // go nowhere.
            if (_testFrameworkLogger == null)
            {
                return;
            }

            loggerConfiguration.Filter.ByExcluding(TestFrameworkExclusionFilter)
                .WriteTo.SerilogTestFrameworkSink(_testFrameworkLogger);
        }

        /// <summary>
        /// Returns true to drop; every other event reaches the test framework.
        /// </summary>
        private static bool TestFrameworkExclusionFilter(LogEvent logEvent)
        {
            bool isValid = true;

            var tags = GetTags(logEvent);
            // Performance events are sent from every component, this allows us to avoid capturing both, and only capture persistent performance events)
            if ((tags.Contains("PerformanceReport") &&
                 logEvent.Properties.TryGetValue("Duration", out LogEventPropertyValue? _))
                //Events having this tag are used to pass test data to the test-framework and should not be visible in logs
                || tags.Contains("TestData"))
            {
                isValid = false;
            }

            return isValid;
        }

        #endregion

        #region ITrayLogger Methods

        /// <summary>
        /// The shorter overloads forward to the full overload, passing null for the parts they
        /// lack.
        /// </summary>
        public void Log(LogType logType, string messageTemplate, params object?[] propertyValues)
        {
            Log(logType, null, null, null, messageTemplate, propertyValues);
        }

        public void Log(LogType logType, IEnumerable<KeyValuePair<string, string>>? customProperties,
            string? messageTemplate, params object?[] propertyValues)
        {
            Log(logType, null, customProperties, null, messageTemplate, propertyValues);
        }

        public void Log(LogType logType, IEnumerable<string>? tags,
            IEnumerable<KeyValuePair<string, string>>? customProperties, string? messageTemplate,
            params object?[] propertyValues)
        {
            Log(logType, tags, customProperties, null, messageTemplate, propertyValues);
        }

        public void Log(LogType logType, IEnumerable<string>? tags,
            IEnumerable<KeyValuePair<string, string>>? customProperties, Exception? ex,
            string? messageTemplate, params object?[] propertyValues)
        {
            // ForContext returns a new logger each time, so the shared root logger is not changed
            // by adding per-event properties.
            Serilog.ILogger serilog = _serilog;

            // Instance tags are copied so per-call tags don't accumulate on this logger. The
            // result is always written as one comma-joined string, even when empty, for example
            // "Initialization,IO,Diagnostics", and the filters depend on that format.
            HashSet<string> allTags = new HashSet<string>(_tags, StringComparer.OrdinalIgnoreCase);
            if (tags != null)
            {
                allTags.UnionWith(tags);
            }

            serilog = serilog.ForContext("Tags", string.Join(",", allTags));

            if (customProperties != null)
            {
                foreach (KeyValuePair<string, string> kvp in customProperties)
                {
                    serilog = serilog.ForContext(kvp.Key, kvp.Value);
                }
            }

            // Context properties from CreateContextLogger or MergeLoggers are attached after the
            // per-call custom properties.
            foreach (KeyValuePair<string, string> kvp in _contextProperties)
            {
                serilog = serilog.ForContext(kvp.Key, kvp.Value);
            }

            // Trace maps to Serilog's Verbose, Info to Information and Warn to Warning; ex may be
            // null.
            switch (logType)
            {
                case LogType.Debug:
                    serilog.Debug(ex, messageTemplate, propertyValues);
                    break;
                case LogType.Error:
                    serilog.Error(ex, messageTemplate, propertyValues);
                    break;
                case LogType.Fatal:
                    serilog.Fatal(ex, messageTemplate, propertyValues);
                    break;
                case LogType.Info:
                    serilog.Information(ex, messageTemplate, propertyValues);
                    break;
                case LogType.Trace:
                    serilog.Verbose(ex, messageTemplate, propertyValues);
                    break;
                case LogType.Warn:
                    serilog.Warning(ex, messageTemplate, propertyValues);
                    break;
            }

            return;
        }

        public Autodesk.Common.Logging.ILogger CreateContextLogger(IEnumerable<string>? tags,
            IEnumerable<KeyValuePair<string, string>>? contextProperties)
        {
            // The child keeps this logger's tags and properties and adds the given ones; a given
            // property replaces an inherited one with the same key.
            return new SerilogLogger(this, tags, contextProperties);
        }

        /// <summary>
        /// When the source is a SerilogLogger, the result derives from it and layers this logger's
        /// tags and context properties on top, so this logger's values win on duplicate keys. For
        /// any other logger type the source is ignored and a plain copy of this logger is returned.
        /// </summary>
        public Autodesk.Common.Logging.ILogger MergeLoggers(Autodesk.Common.Logging.ILogger sourceLogger)
        {
            SerilogLogger? serilogLogger = sourceLogger as SerilogLogger;
            if (serilogLogger == null)
            {
                return new SerilogLogger(this, null, null);
            }

            return new SerilogLogger(serilogLogger, _tags, _contextProperties);
        }

        public IPerformanceLog CreatePerformanceLog(LogType logType,
            IEnumerable<string>? tags,
            IEnumerable<KeyValuePair<string, string>>? customProperties, string? messageTemplate,
            params object?[] propertyValues)
        {
            // Taken from the ExecutionId context property, or null when this logger carries none.
            string? executionId = GetExecutionId();

            return new PerformanceLogDistributor(_performanceLogFactory, this,
                executionId, logType, tags, customProperties, messageTemplate, propertyValues);
        }
        private string? GetExecutionId()
        {
            if (_contextProperties != null
                && _contextProperties.TryGetValue("ExecutionId", out string? executionId))
            {
                return executionId;
            }

            return null;
        }

        #endregion

        #region Log Filter Methods

        // Tags are separated by comma.
        internal static HashSet<string> GetTags(LogEvent logEvent)
        {
            // Only a non-empty string scalar yields tags; a missing Tags property or any other
            // value type gives an empty set. Example: "IO, Diagnostics" becomes {"IO",
            // "Diagnostics"} after trimming, matched case-insensitively.
            if (logEvent.Properties.TryGetValue("Tags",
                    out LogEventPropertyValue? logEventPropertyValue)
                    && logEventPropertyValue is ScalarValue scalarValue
                    && scalarValue.Value is string value && !string.IsNullOrEmpty(value))
            {
                return value.Split(new[] { ',' }).Select(s => s.Trim()).ToHashSet(StringComparer.OrdinalIgnoreCase);
            }

            return new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        #endregion
    }
}
