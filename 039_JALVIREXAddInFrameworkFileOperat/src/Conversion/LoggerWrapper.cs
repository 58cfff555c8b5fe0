/*
 * Forwards every logging call to a contract logger without changing anything. All of its member
 * signatures use only types that the MAF and contract interfaces share, so each public method
 * satisfies both interfaces at once and no explicit implementations are needed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    using Contracts = JALVIREX.AddIns.Contracts;

    // Wraps the Contract ILogger to expose the MAF-typed interface
    internal sealed class LoggerWrapper :
        ILogger,
        Contracts.ILogger
    {
        private readonly Contracts.ILogger _logger;

        public LoggerWrapper(Contracts.ILogger logger)
        {
            // A null logger is rejected here, so the forwarding calls below can always use the
            // wrapped logger.
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public bool IsEnabled => _logger.IsEnabled;

        public void LogMessage(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc, IDictionary<string, object> properties, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            _logger.LogMessage(category, subCategory, message, eventType, priorityId, startTimeUtc, properties, memberName, sourceFilePath, sourceLineNumber);
        }

        public Guid LogMessageBegin(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc, IDictionary<string, object> properties, bool allowChildMessages, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            // The returned Guid comes straight from the wrapped logger. An id obtained here can
            // therefore be passed to LogMessageEnd on either this wrapper or the wrapped logger.
            return _logger.LogMessageBegin(category, subCategory, message, eventType, priorityId, startTimeUtc, properties, allowChildMessages, memberName, sourceFilePath, sourceLineNumber);
        }

        public void LogMessageEnd(Guid id, string message, TraceEventType? eventType, DateTime? endTimeUtc, IDictionary<string, object> properties)
        {
            // Every argument, including the nullable event type and end time, is forwarded as
            // received, so any defaults for those values are applied by the wrapped logger.
            _logger.LogMessageEnd(id, message, eventType, endTimeUtc, properties);
        }
    }
}
