/*
 * Provides a do-nothing IDataManagementLogger for use where no data management logging is wanted.
 * Logging calls return without effect, and IsLoggingEnabled always reports false. Launch always
 * reports Error. Begin and context creation hand back an empty disposable. These contexts are not
 * the wrapper type that DataManagementLogger.LogMessageEnd casts to, so the two implementations'
 * contexts must not be mixed.
 */
using JALVIREX.Core.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.Logger
{
    /// <summary>
    /// No Op Implementation of the IDataManagementLogger interface.
    /// </summary>
    /// <seealso cref="JALVIREX.Core.Contracts.IDataManagementLogger" />
    public sealed class NoOpDataManagementLogger : IDataManagementLogger
    {

        #region IDataManagementLogger implementation

        public IDataManagementLogger.ILogMessageContext CreateLogMessageContext(Guid id, string category, string subCat, int priority, TraceEventType severity, DateTime startTimeUTC)
        {
            // A new empty context each call; it holds nothing, so disposing it has no effect.
            return new NoOpLogMessageContext();
        }

        public bool IsLoggingEnabled()
        {
            // Always false, whatever the configuration.
            return false;
        }

        public IDataManagementLogger.ILaunchResult Launch()
        {
            // Always a result whose Status is Error, since no viewer is started.
            return new LaunchResult();
        }

        public void LogMessage(string category, string subCategory, string message, TraceEventType eventType, int severity, DateTime dateTimeStamp, IDictionary<string, object> properties
            , string memberName, string sourceFilePath, int sourceLineNumber)
        {
        }

        public IDataManagementLogger.ILogMessageContext LogMessageBegin(Guid id, string category, string subCategory, string message, TraceEventType eventType, int severity
            , DateTime dateTimeStamp, IDictionary<string, object> properties, bool allowChildMessages, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            // Nothing is logged, but a disposable is still returned so callers can use it in a
            // using block.
            return new NoOpLogMessageContext();
        }

        public void LogMessageEnd(IDataManagementLogger.ILogMessageContext logMessageContext, string message, TraceEventType? eventType, DateTime? endTimeUTC, IDictionary<string, object> properties)
        {
        }
        #endregion IDataManagementLogger implementation

        #region Nested Types

        // ReSharper disable once InconsistentNaming
        private sealed class LaunchResult : IDataManagementLogger.ILaunchResult
        {        
            /// <summary>
            /// Fixed value; it does not depend on any state.
            /// </summary>
            public IDataManagementLogger.LaunchResultType Status => IDataManagementLogger.LaunchResultType.Error;
        }

        // ReSharper disable once InconsistentNaming
        private sealed class NoOpLogMessageContext : IDataManagementLogger.ILogMessageContext
        {
            /// <summary>
            /// Intentionally empty: there are no resources to release.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }

    #endregion
}
