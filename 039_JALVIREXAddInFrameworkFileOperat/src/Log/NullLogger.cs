/*
 * Implements ILogger with members that do nothing, reporting itself as disabled and handing out
 * Guid.Empty from LogMessageBegin.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Log
{
    public class NullLogger : ILogger
    {
        #region Implementation of ILogger

        public bool IsEnabled => false;

        public void LogMessage(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc, IDictionary<string, object> properties, string memberName, string sourceFilePath, int sourceLineNumber)
        {
        }

        public Guid LogMessageBegin(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc, IDictionary<string, object> properties, bool allowChildMessages, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            // Every begin call returns the same empty id, and LogMessageEnd ignores the id it is
            // given, so begin and end calls need no pairing.
            return Guid.Empty;
        }

        public void LogMessageEnd(Guid id, string message, TraceEventType? eventType, DateTime? endTimeUtc, IDictionary<string, object> properties)
        {
        }

        #endregion
    }
}
