// Stand-in for the Serilog.Sinks.EventLog package (not served): WriteTo.EventLog with a formatter, a source and
// a log name; each event is formatted and written as one entry of that source (error, warning or information).
using System.Diagnostics;
using System.IO;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;

namespace Serilog
{
    public static class EventLogLoggerConfigurationExtensions
    {
        public static LoggerConfiguration EventLog(this LoggerSinkConfiguration loggerConfiguration, ITextFormatter formatter, string source, string logName = null)
            => loggerConfiguration.Sink(new EventLogSink(formatter, source, logName));

        private sealed class EventLogSink : ILogEventSink
        {
            private readonly ITextFormatter _formatter;
            private readonly EventLog _eventLog;

            public EventLogSink(ITextFormatter formatter, string source, string logName)
            {
                _formatter = formatter;
                _eventLog = new EventLog(logName ?? "Application", ".", source);
            }

            public void Emit(LogEvent logEvent)
            {
                var text = new StringWriter();
                _formatter.Format(logEvent, text);
                var type = logEvent.Level >= LogEventLevel.Error ? EventLogEntryType.Error
                    : logEvent.Level == LogEventLevel.Warning ? EventLogEntryType.Warning : EventLogEntryType.Information;
                _eventLog.WriteEntry(text.ToString(), type);
            }
        }
    }
}
