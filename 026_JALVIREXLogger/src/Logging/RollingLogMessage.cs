using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.Logger.Logging
{
    /// <summary>
    /// Contains info about the method that raised the log message.
    /// </summary>
    public class CallerInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CallerInfo"/> class.
        /// </summary>
        /// <param name="memberName">Name of the member.</param>
        /// <param name="sourceFilePath">The source file path.</param>
        /// <param name="sourceLineNumber">The source line number.</param>
        public CallerInfo(string memberName, string sourceFilePath, int sourceLineNumber)
        {
            // Values are stored as given; a null member name or path is allowed.
            MemberName = memberName;
            SourceFilePath = sourceFilePath;
            SourceLineNumber = sourceLineNumber;
        }

        /// <summary>
        /// Gets the name of the member.
        /// </summary>
        /// <value>
        /// The name of the member.
        /// </value>
        public string MemberName { get; private set; }
        
        /// <summary>
        /// Gets the source file path.
        /// </summary>
        /// <value>
        /// The source file path.
        /// </value>
        public string SourceFilePath { get; private set; }

        /// <summary>
        /// Gets the source line number.
        /// </summary>
        /// <value>
        /// The source line number.
        /// </value>
        public int SourceLineNumber { get; private set; }
    }

    /// <summary>
    /// Class holding rolling log file log message.
    /// </summary>
    public class LogMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessage" /> class.
        /// </summary>
        /// <param name="utcDateTimeStamp">The date time stamp.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="category">The category.</param>
        /// <param name="subCategory">The sub category.</param>
        /// <param name="messageType">Type of the message.</param>
        /// <param name="eventLog">The event log.</param>
        public LogMessage(Guid? id, DateTime utcDateTimeStamp, string message, EventType eventType, string category, string subCategory, LogMessageType messageType
            , EventLog eventLog, CallerInfo callerInfo = null, IDictionary<string, object> properties = null)
        {
            // With no id given, a new Guid is made, so only callers that pass the same id can pair
            // begin and end messages.
            Id = id.HasValue ? id.Value : Guid.NewGuid();
            // The stamp is treated as UTC, and the notifications pass it on as start and end
            // times.
            DateTimeStamp = utcDateTimeStamp;
            Message = message;
            EventType = eventType;
            Category = category;
            SubCategory = subCategory;
            EventLog = eventLog;
            MessageType = messageType;
            CallerInfo = callerInfo;
            // The properties are copied, so later changes to the caller's dictionary do not change
            // a queued message; null stays null.
            Properties = properties == null ? (IDictionary<string, object>)null : new Dictionary<string, object>(properties);
        }

        /// <summary>
        /// Gets the invariant id.
        /// </summary>
        /// <value>
        /// The invariant id.
        /// </value>
        public Guid Id { get; private set;  }

        /// <summary>
        /// Gets the date time stamp.
        /// </summary>
        /// <value>
        /// The date time stamp.
        /// </value>
        public DateTime DateTimeStamp { get; private set; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the type of the event.
        /// </summary>
        /// <value>
        /// The type of the event.
        /// </value>
        public EventType EventType { get; private set; }

        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public string Category { get; private set; }

        /// <summary>
        /// Gets the sub category.
        /// </summary>
        /// <value>
        /// The sub category.
        /// </value>
        public string SubCategory { get; private set; }

        /// <summary>
        /// Gets the event log.
        /// </summary>
        /// <value>
        /// The event log.
        /// </value>
        public EventLog EventLog { get; private set; }

        /// <summary>
        /// Gets the type of the message.
        /// </summary>
        /// <value>
        /// The type of the message.
        /// </value>
        public LogMessageType MessageType { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this message is trace message.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is trace message; otherwise, <c>false</c>.
        /// </value>
        public bool IsTraceMessage => MessageType == LogMessageType.Trace;

        /// <summary>
        /// Gets a value indicating whether this message is standard message.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is standard message; otherwise, <c>false</c>.
        /// </value>
        public bool IsStandardMessage => MessageType == LogMessageType.Standard;

        /// <summary>
        /// Gets a value indicating whether [is message] [the specified type].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is custom message]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCustomMessage => MessageType == LogMessageType.Custom;
        

        /// <summary>
        /// Gets a value indicating whether [is message] [the specified type].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is custom begin message]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCustomBeginMessage => MessageType == LogMessageType.CustomBegin;

        /// <summary>
        /// Gets a value indicating whether [is message] [the specified type].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is custom end message]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCustomEndMessage => MessageType == LogMessageType.CustomEnd;

        /// <summary>
        /// Gets the caller information.
        /// </summary>
        /// <value>
        /// The caller information.
        /// </value>
        public CallerInfo CallerInfo { get; private set; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public IDictionary<string, object> Properties { get; private set; }
    }

    /// <summary>
    /// RollingLogTraceListenerInitData
    /// </summary>
    public class RollingLogTraceListenerInitData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RollingLogTraceListenerInitData"/> class.
        /// </summary>
        public RollingLogTraceListenerInitData(RollingLogConfiguration cfg, IRollingLogNotifications iLogNotifications)
        {
            // Both values are stored as given; no null check is made.
            Configuration = cfg;
            LogNotificationInterface = iLogNotifications;
        }
        
        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        public RollingLogConfiguration Configuration { get; set; }

        /// <summary>
        /// Gets the log notification interface.
        /// </summary>
        /// <value>
        /// The log notification interface.
        /// </value>
        public IRollingLogNotifications LogNotificationInterface { get; set; }
    }
}
