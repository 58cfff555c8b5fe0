/*
 * Adapts the IDataManagementLogger contract onto the static DataManagement.Common.Logging Logger
 * and LogViewer APIs. Each call is forwarded unchanged. Library objects that come back are wrapped
 * in private nested types, so callers only ever hold contract interfaces. A context goes out
 * through CreateLogMessageContext or LogMessageBegin and comes back into LogMessageEnd, where the
 * wrapper is unwrapped to reach the library context.
 */
using DataManagement.Common.Logging;
using JALVIREX.Core.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.Logger
{
    /// <summary>
    /// Implementation of the IDataManagementLogger interface.
    /// </summary>
    /// <seealso cref="JALVIREX.Core.Contracts.IDataManagementLogger" />
    public sealed class DataManagementLogger : IDataManagementLogger
    {
        #region IDataManagementLogger implementation
        /// <summary>
        /// Builds a library context from the given values without logging a begin entry, so it can
        /// be passed to LogMessageEnd to close an operation whose begin was logged elsewhere.
        /// </summary>
        public IDataManagementLogger.ILogMessageContext CreateLogMessageContext(Guid id, string category, string subCat, int priority, TraceEventType severity, DateTime startTimeUTC)
        {
            var context = new DataManagement.Common.Logging.Logger.LogMessageContext(id, category, subCat, priority, severity, startTimeUTC);
            return new LogMessageContextWrapper(context);
        }

        /// <summary>
        /// Reports the library's global setting, so every instance of this class gives the same
        /// answer.
        /// </summary>
        public bool IsLoggingEnabled()
        {
            return DataManagement.Common.Logging.Logger.IsLoggingEnabled();
        }
    
        /// <summary>
        /// Opens the library's log viewer and wraps its result so callers see only the contract's
        /// Status.
        /// </summary>
        public IDataManagementLogger.ILaunchResult Launch()
        {
            DataManagement.Common.Logging.LogViewer.LaunchResult launchResult = DataManagement.Common.Logging.LogViewer.Launch();
            return new LaunchResult(launchResult);
        }

        /// <summary>
        /// Passes every argument through unchanged; this class does no filtering of its own.
        /// </summary>
        public void LogMessage(string category, string subCategory, string message, TraceEventType eventType, int severity, DateTime dateTimeStamp, IDictionary<string, object> properties
            , string memberName, string sourceFilePath, int sourceLineNumber)
        {
            DataManagement.Common.Logging.Logger.LogMessage(category, subCategory, message, eventType, severity, dateTimeStamp, properties, memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// The library returns the context for the opened operation; wrapping it lets the caller
        /// later hand it back to LogMessageEnd or dispose it.
        /// </summary>
        public IDataManagementLogger.ILogMessageContext LogMessageBegin(Guid id, string category, string subCategory, string message, TraceEventType eventType, int severity
            , DateTime dateTimeStamp, IDictionary<string, object> properties, bool allowChildMessages, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            DataManagement.Common.Logging.Logger.LogMessageContext context = DataManagement.Common.Logging.Logger.LogMessageBegin(id, category, subCategory, message
                , eventType, severity, dateTimeStamp, properties, allowChildMessages, memberName, sourceFilePath, sourceLineNumber);
            return new LogMessageContextWrapper(context);
        }

        /// <summary>
        /// The context must be one produced by this class. A context from any other implementation,
        /// such as NoOpDataManagementLogger, makes the cast throw InvalidCastException. A null
        /// context gives null from the cast and then throws NullReferenceException on the property
        /// access.
        /// </summary>
        public void LogMessageEnd(IDataManagementLogger.ILogMessageContext logMessageContext, string message, TraceEventType? eventType, DateTime? endTimeUTC, IDictionary<string, object> properties)
        {
            DataManagement.Common.Logging.Logger.LogMessageContext logMessageContextWrapper = ((LogMessageContextWrapper)logMessageContext).LogMessageContext;
            DataManagement.Common.Logging.Logger.LogMessageEnd(logMessageContextWrapper, message, eventType, endTimeUTC, properties);
        }

        #endregion IDataManagementLogger implementation

        #region Nested Types

        #region Nested Type: LaunchResult

        /// <summary>
        /// Exposes a library launch result through the contract interface.
        /// </summary>
        private sealed class LaunchResult : IDataManagementLogger.ILaunchResult
        {
            private readonly DataManagement.Common.Logging.LogViewer.LaunchResult launchResult;
            
            #region Public Methods and Operators

            public LaunchResult(DataManagement.Common.Logging.LogViewer.LaunchResult launchResult)
            {
                // Rejecting null here means Status never dereferences a null field.
                this.launchResult = launchResult ?? throw new ArgumentNullException(nameof(launchResult));
            }

            #endregion Public Methods and Operators

            #region Public Properties

            public IDataManagementLogger.LaunchResultType Status => launchResult.Status;

            #endregion Public Properties
        }

        #endregion Nested Type: LaunchResult

        #region Nested Type: LogMessageContextWrapper

        /// <summary>
        /// Holds a library context so it can cross the contract boundary and be unwrapped again in
        /// LogMessageEnd.
        /// </summary>
        private sealed class LogMessageContextWrapper : IDataManagementLogger.ILogMessageContext
        {
            private readonly DataManagement.Common.Logging.Logger.LogMessageContext logMessageContext;

            #region Constructors

            #region Public Constructors

            public LogMessageContextWrapper(DataManagement.Common.Logging.Logger.LogMessageContext context)
            {
                // The field is assigned before the null check, so on null input the constructor
                // throws before the property is set. When it succeeds, the field and the property
                // hold the same reference.
                this.logMessageContext = context;

                this.LogMessageContext = logMessageContext ?? throw new ArgumentNullException(nameof(context));
            }

            #endregion

            #endregion Constructors
            #region Public Methods and Operators
                       

            /// <summary>
            /// Disposing the wrapper disposes the wrapped library context.
            /// </summary>
            public void Dispose()
            {
                logMessageContext.Dispose();
            }

            #endregion Public Methods and Operators

            #region Public Properties

            /// <summary>
            /// Internal so that only code in this assembly, such as LogMessageEnd, can reach the
            /// library context.
            /// </summary>
            internal DataManagement.Common.Logging.Logger.LogMessageContext LogMessageContext { get; }

            #endregion Public Properties
        }

        #endregion Nested Type: LogMessageContextWrapper

        #endregion Nested Types
    }
}
