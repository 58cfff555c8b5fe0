using System;
using System.Collections.Generic;
using System.Diagnostics;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Providers.Log
{
    /// <summary>
    /// The logger a provider uses until the host hands it one: it drops every message.
    /// </summary>
    public sealed class NullLogger : ILogger
    {
        public bool IsEnabled => false;

        public void LogMessage(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc,
            IDictionary<string, object> properties, string memberName, string sourceFilePath, int sourceLineNumber)
        {
        }

        /// <summary>Returns a fresh id so that the caller can still pair it with <see cref="LogMessageEnd"/>.</summary>
        public Guid LogMessageBegin(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc,
            IDictionary<string, object> properties, bool allowChildMessages, string memberName, string sourceFilePath, int sourceLineNumber)
            => Guid.NewGuid();

        public void LogMessageEnd(Guid id, string message, TraceEventType? eventType, DateTime? endTimeUtc, IDictionary<string, object> properties)
        {
        }
    }
}
