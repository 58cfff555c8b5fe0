using JALVIREX.Core.Contracts;
using JALVIREX.Logger.Logging;
using System;
using System.Diagnostics;

namespace JALVIREX.Logger
{
    /// <summary>
    /// Implements the data management logger log notification interface. Logs messages to data management log.
    /// </summary>
    /// <seealso cref="JALVIREX.Logger.Logging.IRollingLogNotifications" />
    public class JalvirexLogNotifications : IRollingLogNotifications
    {
        /// <summary>
        /// The logger
        /// </summary>
        private readonly IDataManagementLogger _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="JalvirexLogNotifications"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <exception cref="ArgumentNullException">logger</exception>
        public JalvirexLogNotifications(IDataManagementLogger logger)
        {
            // A null logger is rejected here so every notification can use it without a check.
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Determines whether logging is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if logging is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoggingEnabled => _logger.IsLoggingEnabled();

        /// <summary>
        /// Gets a value indicating whether log notifications are logged inline or queued.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [notify inline]; otherwise, <c>false</c>.
        /// </value>
        public bool NotifyInline => true;

        /// <summary>
        /// Called when [message logged].
        /// </summary>
        /// <param name="loggedMessage">The logged message.</param>
        public void OnMessageLogged(LogMessage loggedMessage)
        {
            // This is a direct numeric cast, so EventType values must match TraceEventType values
            // one for one.
            TraceEventType eventType = (TraceEventType)loggedMessage.EventType;

            // A begin message opens a context under the message Id; the returned context is
            // discarded, so it is matched again only by Id.
            if (loggedMessage.MessageType == LogMessageType.CustomBegin)
            {
                _logger.LogMessageBegin(id: loggedMessage.Id, category: loggedMessage.Category, subCategory: loggedMessage.SubCategory, message: loggedMessage.Message, eventType: eventType
                    , severity: 1, dateTimeStamp: loggedMessage.DateTimeStamp, properties: loggedMessage.Properties, allowChildMessages: true, memberName: loggedMessage.CallerInfo.MemberName,
                    sourceFilePath: loggedMessage.CallerInfo.SourceFilePath, sourceLineNumber: loggedMessage.CallerInfo.SourceLineNumber);
                
            }
            else if (loggedMessage.MessageType == LogMessageType.CustomEnd)
            {
                // An end message rebuilds a context from the same Id rather than reusing the one
                // from begin, so Begin and End must carry the same Id.
                IDataManagementLogger.ILogMessageContext laLogMessageContext = _logger.CreateLogMessageContext(id: loggedMessage.Id, category: loggedMessage.Category, subCat: loggedMessage.SubCategory, priority: 1,
                    severity: eventType, startTimeUTC: loggedMessage.DateTimeStamp);
                _logger.LogMessageEnd(laLogMessageContext, message: loggedMessage.Message, eventType: eventType, endTimeUTC: loggedMessage.DateTimeStamp, properties: loggedMessage.Properties);
            }
            else if (!loggedMessage.IsTraceMessage)
            {
                // CallerInfo is optional on LogMessage, so it is checked before use; the begin and
                // end branches above do not check it.
                if (loggedMessage.CallerInfo != null)
                {
                    _logger.LogMessage(category: loggedMessage.Category, subCategory: loggedMessage.SubCategory, message: loggedMessage.Message, eventType: eventType, severity: 1,
                    dateTimeStamp: loggedMessage.DateTimeStamp, properties: loggedMessage.Properties, memberName: loggedMessage.CallerInfo.MemberName,
                        sourceFilePath: loggedMessage.CallerInfo.SourceFilePath, sourceLineNumber: loggedMessage.CallerInfo.SourceLineNumber);
                }
                else
                {
                    // Without caller details, empty strings and line 0 are sent instead.
                    _logger.LogMessage(category: loggedMessage.Category, subCategory: loggedMessage.SubCategory, message: loggedMessage.Message, eventType: (TraceEventType)loggedMessage.EventType, severity: 1,
                        dateTimeStamp: loggedMessage.DateTimeStamp, properties: loggedMessage.Properties, memberName: string.Empty, sourceFilePath: string.Empty, sourceLineNumber: 0);
                }
            }
        }
    }
}
