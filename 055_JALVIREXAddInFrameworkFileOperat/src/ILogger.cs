using System;
using System.AddIn.Contract;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts {
    /// <summary>
    /// Provides methods for logging messages.
    /// </summary>
    [AddInContract]
    public interface ILogger : IContract {
        /// <summary>
        /// Gets a value indicating whether logging is enabled. If it's not enabled, LogMessage will do nothing.
        /// If host don't log then no call is necessary. 
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Logs a message that has a duration. It takes start time and end time in some cases (e.g. older log).
        /// Most of time this method will use when need to write log with specific or older time.
        /// </summary>
        /// <param name="category">Category of message. Usually the name of the add-in.</param>
        /// <param name="subCategory">Sub category of message. Nested system level. Parent and child can connect using the same subCategory.</param>
        /// <param name="message">Message</param>
        /// <param name="eventType">Event type of message</param>
        /// <param name="priorityId">Priority Id of message. Used to abort log</param>
        /// <param name="startTimeUtc">Start time to calculate duration. If null, duration is not counted</param>
        /// <param name="properties">Properties</param>
        /// <param name="memberName">Method name</param>
        /// <param name="sourceFilePath">File path</param>
        /// <param name="sourceLineNumber">Line number</param>
        void LogMessage(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc, IDictionary<string, object> properties, string memberName, string sourceFilePath, int sourceLineNumber);
 
        /// <summary>
        /// Logs the begin.
        /// </summary>
        /// <param name="category">Category of message. Usually the name of the add-in.</param>
        /// <param name="subCategory">Sub category of message. Nested system level. Parent and child can connect using the same subCategory.</param>
        /// <param name="message">Message</param>
        /// <param name="eventType">Event type of message.</param>
        /// <param name="priorityId">Priority Id of message. Used to abort log</param>
        /// <param name="startTimeUtc">Start time to calculate duration. If null, duration is not counted</param>
        /// <param name="properties">Properties.</param>
        /// <param name="allowChildMessages">Contains child messages</param>
        /// <param name="memberName">Method name</param>
        /// <param name="sourceFilePath">File path</param>
        /// <param name="sourceLineNumber">Line number</param>
        /// <returns>The ID sign </returns>
        Guid LogMessageBegin(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc, IDictionary<string, object> properties, bool allowChildMessages, string memberName, string sourceFilePath, int sourceLineNumber);

        /// <summary>
        /// Logs the message end.
        /// </summary>
        /// <param name="id">ID returned by LogMessageBegin.</param>
        /// <param name="message">Optional message for the end, e.g. Sucess/Fail</param>
        /// <param name="eventType">Optional event type for the end</param>
        /// <param name="endTimeUtc">End time to calculate duration. If null, duration is not counted.</param>
        /// <param name="properties">Optional properties.</param>
        void LogMessageEnd(Guid id, string message, TraceEventType? eventType, DateTime? endTimeUtc, IDictionary<string, object> properties);
    }
}
