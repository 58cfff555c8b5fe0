/*
 * Routes log calls from provider code to one replaceable static ILogger. Logger starts as a
 * NullLogger, so calls are dropped until a real logger is assigned. The void helpers call
 * Logger.LogMessage directly with a fixed event type and priority 1. LogMessage and LogPerformance
 * instead return a DisposableLogger built on the logger current at that moment. Every public
 * method also takes caller member, file and line parameters, filled in at the call site and passed
 * on unchanged.
 */
#region using Directives

using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Log;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#endregion using Directives

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Log
{
    public static class Logging
    {
        #region Constants

        /// <summary>
        /// Category text that LogPerformance gives to each DisposableLogger it creates.
        /// </summary>
        private const string Performance = "Performance";

        #endregion

        #region Properties

        public static ILogger Logger { get; set; }
        public static string ProviderName { get; set; }
        /// <summary>
        /// Reads IsEnabled from whatever Logger is assigned now; with the default NullLogger this
        /// is false.
        /// </summary>
        public static bool Enabled => Logger.IsEnabled;
        #endregion

        #region Constructors & Destructors

        static Logging()
        {
            // Runs before any member is first used, so Logger is non-null from the start and early
            // calls reach a logger that discards them.
            Logger = new NullLogger();
        }

        #endregion

        #region Methods

        #region LogMessage

        public static DisposableLogger LogMessage([Localizable(false)] string message,
            IDictionary<string, object> properties = null,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0)
        {
            // The DisposableLogger receives the Logger reference as it is at this call, so
            // assigning a different Logger later does not affect an object already returned.
            return new DisposableLogger(Logger, message, properties, memberName, filePath, lineNumber);
        }

        #endregion

        #region LogPerformance

        public static DisposableLogger LogPerformance([Localizable(false)] string message = "",
            IDictionary<string, object> properties = null,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0)
        {
            // The member name fills two slots: once right after the Performance category and once
            // as the caller-info argument. A call from a method named Load with the default empty
            // message carries Load in both.
            return new DisposableLogger(Logger, Performance, memberName, message, properties, memberName, filePath, lineNumber);
        }

        #endregion LogPerformance

        #region LogInfo

        public static void LogInfo([Localizable(false)] string message,
            IDictionary<string, object> properties = null,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0)
        {
            // Category and subcategory are null, priority is 1 and there is no start time;
            // LogWarning and LogError differ only in the event type.
            Logger.LogMessage(null, null, message, TraceEventType.Information, 1, null, properties, memberName, filePath, lineNumber);
        }

        #endregion

        #region LogWarning

        public static void LogWarning([Localizable(false)] string message,
            IDictionary<string, object> properties = null,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0)
        {
            Logger.LogMessage(null, null, message, TraceEventType.Warning, 1, null, properties, memberName, filePath, lineNumber);
        }

        #endregion

        #region LogError

        public static void LogError([Localizable(false)] string message,
            IDictionary<string, object> properties = null,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0)
        {
            Logger.LogMessage(null, null, message, TraceEventType.Error, 1, null, properties, memberName, filePath, lineNumber);
        }

        #endregion

        #region LogException

        public static void LogException(Exception ex,
            IDictionary<string, object> properties = null,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0)
        {
            if (ex == null)
            {
                throw new ArgumentNullException(nameof(ex));
            }
            // Copies the caller's dictionary instead of adding to it, so the caller's properties
            // stay unchanged; a null properties argument becomes an empty dictionary.
            IDictionary<string, object> props = properties != null ? new Dictionary<string, object>(properties) : new Dictionary<string, object>();
            // The full ToString text, including the stack trace, goes into the properties, while
            // ex.Message becomes the log message. If properties already holds an Exception key,
            // Dictionary.Add throws ArgumentException.
            props?.Add("Exception", ex.ToString());
            Logger.LogMessage(null, null, ex.Message, TraceEventType.Error, 1, null, props, memberName, filePath, lineNumber);
        }

        #endregion

        #region LogMessage

        public static void LogMessage([Localizable(false)] string category,
            [Localizable(false)] string subCategory,
            [Localizable(false)] string message,
            TraceEventType eventType,
            int priorityId,
            DateTime? startTimeUtc,
            IDictionary<string, object> properties = null,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string filePath = "",
            [CallerLineNumber] int lineNumber = 0)
        {
            // Unlike the helpers above, every field is passed through as given.
            Logger.LogMessage(category, subCategory, message, eventType, priorityId, startTimeUtc, properties, memberName, filePath, lineNumber);
        }

        #endregion LogMessage
        #endregion
    }
}
