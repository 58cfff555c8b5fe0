/*
 * Routes all logging calls to one replaceable logger. It starts on the supplied null logger and
 * switches to a real one when Initialize is called, so calls made before that go to the null
 * logger. The level-specific methods fix category, subcategory and start time to null and priority
 * to 1. The caller attributes fill in member name, file path and line number without the caller
 * passing them.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Log;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Wrapper around the logger in the Services to make it more accessible
    /// </summary>
    public sealed class Logging : ILogging, ILoggerInitialization
    {
        /// <summary>
        /// Not readonly because Initialize swaps it; both the constructor and Initialize reject
        /// null, so it is never null.
        /// </summary>
        private ILogger _logger;

        public Logging(NullLogger nullLogger)
        {
            _logger = nullLogger ?? throw new ArgumentNullException(nameof(nullLogger));
        }

        public void LogInfo([Localizable(false)] string message, IDictionary<string, object> properties = null,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0) =>
            _logger.LogMessage(null, null, message, TraceEventType.Information, 1, null,
                properties,
                memberName, filePath, lineNumber);

        public void LogWarning([Localizable(false)] string message, IDictionary<string, object> properties = null,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0) =>
            _logger.LogMessage(null, null, message, TraceEventType.Warning, 1, null,
                properties,
                memberName, filePath, lineNumber);

        public void LogError(
            [Localizable(false)] string message, 
            IDictionary<string, object> properties = null, [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0) =>
            _logger.LogMessage(null, null, message, TraceEventType.Error, 1, null,
                properties,
                memberName, filePath, lineNumber);

        public void LogException(
            Exception ex, 
            IDictionary<string, object> properties = null, [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0)
        {
            // Null is rejected before any dictionary is built, so no partial log entry is written.
            if (ex == null)
                throw new ArgumentNullException(nameof(ex));

            // Properties are copied into a new dictionary so that adding the exception entry
            // leaves the caller's dictionary unchanged; Add throws if the caller already supplied
            // an "Exception" key.
            var logproperties = properties == null ?
                new Dictionary<string, object>() :
                new Dictionary<string, object>(properties);
            logproperties.Add("Exception", ex.ToString());

            // The short exception message becomes the log message, while the full text with the
            // stack trace travels in the properties.
            _logger.LogMessage(null, 
                null, 
                ex.Message, 
                TraceEventType.Error, 
                1, 
                null,
                logproperties, 
                memberName, 
                filePath, 
                lineNumber
                );
        }

        /// <summary>
        /// The only overload that lets the caller set category, subcategory, level, priority and
        /// start time; the others fix these values.
        /// </summary>
        public void LogMessage(
            [Localizable(false)] string category,
            [Localizable(false)] string subCategory,
            [Localizable(false)] string message, 
            TraceEventType eventType, int priorityId, 
            DateTime? startTimeUtc, 
            IDictionary<string, object> properties = null, 
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0) =>
            _logger.LogMessage(category, subCategory, message, eventType, priorityId, startTimeUtc,
                properties,
                memberName, filePath, lineNumber);


        /// <summary>
        /// Same as LogInfo: logged at Information level with priority 1.
        /// </summary>
        public void LogMessage(
            [Localizable(false)] string message, 
            IDictionary<string, object> properties = null, 
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0) =>
                _logger.LogMessage(null, null, message, TraceEventType.Information, 1, null, 
                    properties,
                    memberName, filePath, lineNumber);

        /// <summary>
        /// Replaces the logger for all later calls and may be called again to switch loggers.
        /// </summary>
        public void Initialize(ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }
    }
}
