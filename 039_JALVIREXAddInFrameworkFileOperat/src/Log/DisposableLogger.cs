using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Log
{
    /// <summary>
    /// A scoped log message: begun when made, ended when disposed.
    /// </summary>
    public sealed class DisposableLogger : IDisposable
    {
        private readonly JALVIREX.AddIns.Contracts.ILogger _logger;
        private readonly Guid _id;
        private bool _disposed;

        public DisposableLogger(JALVIREX.AddIns.Contracts.ILogger logger, string message, IDictionary<string, object> properties,
            string memberName, string filePath, int lineNumber)
            : this(logger, Logging.ProviderName, memberName, message, properties, memberName, filePath, lineNumber)
        {
        }

        public DisposableLogger(JALVIREX.AddIns.Contracts.ILogger logger, string category, string subCategory, string message,
            IDictionary<string, object> properties, string memberName, string filePath, int lineNumber)
        {
            _logger = logger;
            _id = logger.LogMessageBegin(category, subCategory, message, TraceEventType.Start, 0, DateTime.UtcNow, properties, true, memberName, filePath, lineNumber);
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            _logger.LogMessageEnd(_id, null, TraceEventType.Stop, DateTime.UtcNow, null);
        }
    }
}
