using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using JALVIREX.Common.Utils;

namespace JALVIREX.Logger.Logging
{
    /// <summary>
    /// The one rolling log of the process: writes messages to a dated file next to the configured
    /// base name (a new file when the date part changes), drops files older than KeepLogsFor days,
    /// and hands each written message to the notification interface.
    /// </summary>
    public class RollingLogSingleton : IDisposable
    {
        /// <summary>
        /// Name of the section, in a configuration file, that holds the rolling log settings as keys.
        /// </summary>
        public const string ConfigurationSectionName = "RollingLog";

        protected internal static RollingLogSingleton _Instance = new RollingLogSingleton();

        private readonly object _writeLock = new object();
        private StreamWriter _writer;
        private string _currentFile;

        protected RollingLogSingleton()
        {
        }

        protected RollingLogSingleton(Exception initEx)
        {
            InitializationException = initEx;
        }

        /// <summary>
        /// The error met while the log was set up, if any.
        /// </summary>
        public Exception InitializationException { get; private set; }

        /// <summary>
        /// Until a configuration is set, logging is disabled.
        /// </summary>
        public RollingLogConfiguration RollingLogConfiguration { get; private set; } = CreateDisabledConfiguration();

        public IRollingLogNotifications RollingLogNotifications { get; private set; }

        /// <summary>
        /// Sets the configuration of the shared instance, from the in-memory configuration when one is
        /// given, else from the file. Returns false when neither gives one.
        /// </summary>
        protected static bool _SetConfguration(string rollingLogCfgFile, RollingLogConfiguration rollingLogCfg, IRollingLogNotifications iLogNotifications)
        {
            var instance = _Instance;
            try
            {
                var cfg = rollingLogCfg ?? ReadConfiguration(rollingLogCfgFile);
                if (cfg == null)
                {
                    return false;
                }

                lock (instance._writeLock)
                {
                    instance.CloseWriter();
                    instance.RollingLogConfiguration = cfg;
                    instance.RollingLogNotifications = iLogNotifications;
                    instance.InitializationException = null;
                }
                return true;
            }
            catch (Exception ex)
            {
                instance.InitializationException = ex;
                return false;
            }
        }

        public static LogMessageBeginAndEnd CreateLogMessageBeginAndEnd(string message, string category, string subCategory, EventType eventType, IDictionary<string, object> properties = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            return new LogMessageBeginAndEnd(_Instance, message, category, subCategory, eventType, properties, new CallerInfo(memberName, sourceFilePath, sourceLineNumber));
        }

        public void LogInformation(string message, IDictionary<string, object> details = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            LogStandard(message, EventType.Information, details, memberName, sourceFilePath, sourceLineNumber);
        }

        public void LogWarning(string message, IDictionary<string, object> details = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            LogStandard(message, EventType.Warning, details, memberName, sourceFilePath, sourceLineNumber);
        }

        public void LogError(string message, IDictionary<string, object> details = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            LogStandard(message, EventType.Error, details, memberName, sourceFilePath, sourceLineNumber);
        }

        public void LogError(Exception exception, IDictionary<string, object> details = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            LogStandard(exception?.ToString(), EventType.Error, details, memberName, sourceFilePath, sourceLineNumber);
        }

        public void LogMessage(string message, string category, string subCategory, EventType eventType, IDictionary<string, object> properties = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            Write(new LogMessage(null, DateTime.UtcNow, message, eventType, category, subCategory, LogMessageType.Custom, null, new CallerInfo(memberName, sourceFilePath, sourceLineNumber), properties));
        }

        /// <summary>
        /// Writes the begin entry of a timed message; pass the result to LogMessageEnd.
        /// </summary>
        public LogMessage LogMessageBegin(string message, string category, string subCategory, EventType eventType, IDictionary<string, object> properties = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var begin = new LogMessage(null, DateTime.UtcNow, message, eventType, category, subCategory, LogMessageType.CustomBegin, null, new CallerInfo(memberName, sourceFilePath, sourceLineNumber), properties);
            Write(begin);
            return begin;
        }

        /// <summary>
        /// Writes the end entry of a timed message; with no begin message, the end stands alone.
        /// </summary>
        public void LogMessageEnd(LogMessage beginMessage, string message, EventType eventType, IDictionary<string, object> properties = null, DateTime? endTimeUtc = null)
        {
            Write(new LogMessage(beginMessage?.Id, endTimeUtc ?? DateTime.UtcNow, message, eventType, beginMessage?.Category, beginMessage?.SubCategory, LogMessageType.CustomEnd, null, beginMessage?.CallerInfo, properties));
        }

        public void Dispose()
        {
            lock (_writeLock)
            {
                CloseWriter();
            }
        }

        private void LogStandard(string message, EventType eventType, IDictionary<string, object> details, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            Write(new LogMessage(null, DateTime.UtcNow, message, eventType, RollingLogConfiguration.StandardMessageCategory, string.Empty, LogMessageType.Standard, null, new CallerInfo(memberName, sourceFilePath, sourceLineNumber), details));
        }

        private bool IsLogged(LogMessage message)
        {
            var cfg = RollingLogConfiguration;
            if (!cfg.Enabled || ((int)cfg.EventTypes & (int)message.EventType.TraceEventType) == 0)
            {
                return false;
            }
            switch (message.MessageType)
            {
                case LogMessageType.Trace: return cfg.LogTraceMessages;
                case LogMessageType.Standard: return cfg.LogStandardMessages;
                case LogMessageType.Custom: return cfg.LogCustomMessages;
                case LogMessageType.CustomBegin: return cfg.LogCustomBeginMessages;
                default: return cfg.LogCustomEndMessages;
            }
        }

        private void Write(LogMessage message)
        {
            if (!IsLogged(message))
            {
                return;
            }

            var cfg = RollingLogConfiguration;
            if (cfg.LogFileEnabled)
            {
                lock (_writeLock)
                {
                    GetWriter(cfg, message.DateTimeStamp).WriteLine(Format(message));
                }
            }

            var notifications = RollingLogNotifications;
            if (notifications != null && notifications.IsLoggingEnabled)
            {
                notifications.OnMessageLogged(message);
            }
        }

        private StreamWriter GetWriter(RollingLogConfiguration cfg, DateTime utcStamp)
        {
            var datePart = string.IsNullOrEmpty(cfg.FileDateFormat) ? string.Empty : utcStamp.ToLocalTime().ToString(cfg.FileDateFormat, CultureInfo.InvariantCulture);
            var file = cfg.FullFileBaseName + datePart + cfg.FileExtension;
            if (_writer != null && file == _currentFile)
            {
                return _writer;
            }

            CloseWriter();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            DeleteOldLogs(cfg);
            _writer = new StreamWriter(new FileStream(file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), Encoding.UTF8) { AutoFlush = true };
            _currentFile = file;
            return _writer;
        }

        private static void DeleteOldLogs(RollingLogConfiguration cfg)
        {
            if (cfg.KeepLogsFor < 0)
            {
                return;
            }

            var folder = Path.GetDirectoryName(cfg.FullFileBaseName);
            var oldest = DateTime.Now.AddDays(-cfg.KeepLogsFor);
            foreach (var old in Directory.GetFiles(folder, Path.GetFileName(cfg.FullFileBaseName) + "*" + cfg.FileExtension)
                         .Where(f => File.GetLastWriteTime(f) < oldest))
            {
                try
                {
                    File.Delete(old);
                }
                catch (IOException)
                {
                    // A log still open elsewhere stays until the next roll.
                }
            }
        }

        private void CloseWriter()
        {
            _writer?.Dispose();
            _writer = null;
            _currentFile = null;
        }

        private static string Format(LogMessage message)
        {
            var line = new StringBuilder();
            line.Append(message.DateTimeStamp.ToString("o", CultureInfo.InvariantCulture)).Append('\t')
                .Append(message.EventType).Append('\t')
                .Append(message.MessageType).Append('\t')
                .Append(message.Id).Append('\t')
                .Append(message.Category).Append('\t')
                .Append(message.SubCategory).Append('\t')
                .Append(message.Message);
            if (message.Properties != null && message.Properties.Count > 0)
            {
                line.Append('\t').Append(string.Join("; ", message.Properties.Select(p => p.Key + "=" + p.Value)));
            }
            if (message.CallerInfo != null)
            {
                line.Append('\t').Append(message.CallerInfo.MemberName).Append('@').Append(Path.GetFileName(message.CallerInfo.SourceFilePath)).Append(':').Append(message.CallerInfo.SourceLineNumber);
            }
            return line.ToString();
        }

        private static RollingLogConfiguration CreateDisabledConfiguration()
        {
            return new RollingLogConfiguration(false, null, string.Empty, string.Empty, string.Empty, null, -1, true, EventTypes.None, LogMessageTypes.None, string.Empty);
        }

        /// <summary>
        /// Reads the settings from the RollingLog section (keys as the configuration's constructor
        /// names them) of a configuration file; null when there is no such file or section.
        /// </summary>
        private static RollingLogConfiguration ReadConfiguration(string rollingLogCfgFile)
        {
            if (string.IsNullOrWhiteSpace(rollingLogCfgFile) || !File.Exists(rollingLogCfgFile))
            {
                return null;
            }

            var map = new ExeConfigurationFileMap { ExeConfigFilename = rollingLogCfgFile };
            var configuration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            if (!(configuration.GetSection(ConfigurationSectionName) is DictionarySection section))
            {
                return null;
            }

            string Get(string key) => section.GetValue(key, false);
            return new RollingLogConfiguration(
                bool.TryParse(Get("Enabled"), out var enabled) && enabled,
                Get("FileLocation"),
                Get("FileBaseName"),
                Get("FileDateFormat"),
                Get("FileExtension"),
                Get("EventLogSource"),
                int.TryParse(Get("KeepLogsFor"), out var keep) ? keep : -1,
                !bool.TryParse(Get("ProcessInline"), out var inline) || inline,
                Enum.TryParse(Get("EventTypes"), true, out EventTypes eventTypes) ? eventTypes : EventTypes.All,
                Enum.TryParse(Get("MessageTypes"), true, out LogMessageTypes messageTypes) ? messageTypes : LogMessageTypes.Standard,
                Get("StandardMessageCategory"));
        }
    }
}
