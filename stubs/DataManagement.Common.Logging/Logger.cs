// Stand-in for the shared data-management logging library (not available here): writes each message
// through System.Diagnostics.Trace, with begin/end pairs joined by their id.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace DataManagement.Common.Logging
{
    public static class Logger
    {
        public static bool IsLoggingEnabled()
        {
            return Trace.Listeners.Count > 0;
        }

        public static void LogMessage(string category, string subCategory, string message, TraceEventType eventType, int severity, DateTime dateTimeStamp, IDictionary<string, object> properties, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            Write(Guid.Empty, category, subCategory, message, eventType, dateTimeStamp, properties);
        }

        public static LogMessageContext LogMessageBegin(Guid id, string category, string subCategory, string message, TraceEventType eventType, int severity, DateTime dateTimeStamp, IDictionary<string, object> properties, bool allowChildMessages, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            var context = new LogMessageContext(id, category, subCategory, severity, eventType, dateTimeStamp);
            Write(id, category, subCategory, "BEGIN " + message, eventType, dateTimeStamp, properties);
            return context;
        }

        public static void LogMessageEnd(LogMessageContext context, string message, TraceEventType? eventType, DateTime? endTimeUTC, IDictionary<string, object> properties)
        {
            Write(context.Id, context.Category, context.SubCategory, "END " + message, eventType ?? context.Severity, endTimeUTC ?? DateTime.UtcNow, properties);
        }

        private static void Write(Guid id, string category, string subCategory, string message, TraceEventType eventType, DateTime stamp, IDictionary<string, object> properties)
        {
            var props = properties == null ? string.Empty : " " + string.Join("; ", properties.Select(p => p.Key + "=" + p.Value));
            Trace.WriteLine($"{stamp:o} {eventType} {id} {category}/{subCategory}: {message}{props}");
        }

        public sealed class LogMessageContext : IDisposable
        {
            public LogMessageContext(Guid id, string category, string subCategory, int priority, TraceEventType severity, DateTime startTimeUTC)
            {
                Id = id;
                Category = category;
                SubCategory = subCategory;
                Priority = priority;
                Severity = severity;
                StartTimeUTC = startTimeUTC;
            }

            public Guid Id { get; }
            public string Category { get; }
            public string SubCategory { get; }
            public int Priority { get; }
            public TraceEventType Severity { get; }
            public DateTime StartTimeUTC { get; }

            public void Dispose()
            {
            }
        }
    }
}
