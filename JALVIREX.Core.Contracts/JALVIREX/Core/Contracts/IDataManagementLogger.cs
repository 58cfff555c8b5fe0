using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.Core.Contracts
{
    /// <summary>The host's logger of data-management messages, with a viewer it can launch.</summary>
    public interface IDataManagementLogger
    {
        ILogMessageContext CreateLogMessageContext(Guid id, string category, string subCat, int priority, TraceEventType severity, DateTime startTimeUTC);

        bool IsLoggingEnabled();

        ILaunchResult Launch();

        void LogMessage(string category, string subCategory, string message, TraceEventType eventType, int severity, DateTime dateTimeStamp,
            IDictionary<string, object> properties, string memberName, string sourceFilePath, int sourceLineNumber);

        ILogMessageContext LogMessageBegin(Guid id, string category, string subCategory, string message, TraceEventType eventType, int severity,
            DateTime dateTimeStamp, IDictionary<string, object> properties, bool allowChildMessages, string memberName, string sourceFilePath, int sourceLineNumber);

        void LogMessageEnd(ILogMessageContext logMessageContext, string message, TraceEventType? eventType, DateTime? endTimeUTC, IDictionary<string, object> properties);

        /// <summary>An open begin/end message; disposing it closes it.</summary>
        public interface ILogMessageContext : IDisposable
        {
        }

        public interface ILaunchResult
        {
            LaunchResultType Status { get; }
        }

        public enum LaunchResultType
        {
            Success,
            Error
        }
    }
}
