using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace JALVIREX.Logger.Logging
{
    /// <summary>
    /// A timed log entry: the begin message is written on creation, the end message on Dispose
    /// (with EndMessage and EndEventType, which the caller may change on failure).
    /// </summary>
    public sealed class LogMessageBeginAndEnd : IDisposable
    {
        private readonly RollingLogSingleton _log;
        private readonly LogMessage _begin;
        private readonly IDictionary<string, object> _properties;
        private bool _disposed;

        internal LogMessageBeginAndEnd(RollingLogSingleton log, string message, string category, string subCategory, EventType eventType, IDictionary<string, object> properties, CallerInfo callerInfo)
        {
            _log = log;
            _properties = properties;
            EndMessage = message;
            EndEventType = eventType;
            _begin = log.LogMessageBegin(message, category, subCategory, eventType, properties, callerInfo.MemberName, callerInfo.SourceFilePath, callerInfo.SourceLineNumber);
        }

        public Guid Id => _begin.Id;

        public string EndMessage { get; set; }

        public EventType EndEventType { get; set; }

        /// <summary>
        /// Runs the action between a begin and an end entry of the standard category; a failure is
        /// logged on the end entry and thrown on.
        /// </summary>
        public static void Execute(Action action, string message, string subCategory = "", IDictionary<string, object> properties = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var log = RollingLogSingleton._Instance;
            using (var entry = new LogMessageBeginAndEnd(log, message, log.RollingLogConfiguration.StandardMessageCategory, subCategory, EventType.Information, properties, new CallerInfo(memberName, sourceFilePath, sourceLineNumber)))
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    entry.EndEventType = EventType.Error;
                    entry.EndMessage = ex.ToString();
                    throw;
                }
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            _log.LogMessageEnd(_begin, EndMessage, EndEventType, _properties, DateTime.UtcNow);
        }
    }
}
