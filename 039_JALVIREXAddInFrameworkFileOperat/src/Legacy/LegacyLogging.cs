using System;
using System.Collections.Generic;
using System.Diagnostics;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// The provider's log (Log.Logging) for the shared settings classes that take a logging service.
    /// </summary>
    internal sealed class LegacyLogging : ILogging
    {
        public static LegacyLogging Instance { get; } = new LegacyLogging();

        public void LogInfo(string message, IDictionary<string, object> properties = null, string memberName = "", string filePath = "", int lineNumber = 0) => Log.Logging.LogInfo(message, properties, memberName, filePath, lineNumber);
        public void LogWarning(string message, IDictionary<string, object> properties = null, string memberName = "", string filePath = "", int lineNumber = 0) => Log.Logging.LogWarning(message, properties, memberName, filePath, lineNumber);
        public void LogError(string message, IDictionary<string, object> properties = null, string memberName = "", string filePath = "", int lineNumber = 0) => Log.Logging.LogError(message, properties, memberName, filePath, lineNumber);
        public void LogException(Exception ex, IDictionary<string, object> properties = null, string memberName = "", string filePath = "", int lineNumber = 0) => Log.Logging.LogException(ex, properties, memberName, filePath, lineNumber);
        public void LogMessage(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc, IDictionary<string, object> properties = null, string memberName = "", string filePath = "", int lineNumber = 0)
            => Log.Logging.LogMessage(category, subCategory, message, eventType, priorityId, startTimeUtc, properties, memberName, filePath, lineNumber);
        public void LogMessage(string message, IDictionary<string, object> properties = null, string memberName = "", string filePath = "", int lineNumber = 0) => Log.Logging.LogInfo(message, properties, memberName, filePath, lineNumber);
    }
}
