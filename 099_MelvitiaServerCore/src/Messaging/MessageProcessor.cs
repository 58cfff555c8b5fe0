using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Server.Core.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Melvitia.Server.Core.Messaging
{
    /// <summary>
    /// Class to streamlines posting messages to the local machine's StatusTray and Log. Use
    /// this class to circumvent using method parameters to turn off showing the balloon.
    /// </summary>
    public static partial class MessageProcessor
    {
        /// <summary>
        /// Shape shared by PostError and PostWarning, so aggregate handling can call back into the
        /// same public method for each inner exception.
        /// </summary>
        private delegate void PostDelegate(bool showBalloon, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, params object[] propertyValues);

        /// <summary>
        /// This version of the method no longer accepts a string resource id. It is responsibility of the caller code
        /// to look up resources from the libraries containing them.
        /// </summary>
        [Obsolete("This method is obsolete. It remains for compatability usage in DesktopConnector service v1 and v2")]
        public static void PostErrorObsolete(Exception ex)
        {
            // Keeps the old behaviour of showing a balloon when no flag is given.
            PostErrorObsolete(ex, showBalloon: true);
        }

        /// <summary>
        /// This version of the method no longer accepts a string resource id. It is responsibility of the caller code
        /// to look up resources from the libraries containing them.
        /// </summary>
        [Obsolete("This method is obsolete. It remains for compatability usage in DesktopConnector service v1 and v2")]
        public static void PostErrorObsolete(Exception ex, bool showBalloon)
        {
            // Always tags with the class name, with no custom properties and a fixed message
            // template.
            PostError(
                showBalloon: showBalloon,
                new[] { nameof(MessageProcessor) },
                customProperties: null,
                ex: ex,
                "Unexpected Error"
            );
        }

        /// <summary>
        /// Logs the exception at an Error level.
        /// This assumes that the balloon is the desired behavior.
        /// </summary>
        /// <param name="tags">Tags to associate with the message, usually the name of the component or class logging it. The tags are hierarchical and they help categorize and filter log messages, either real-time or in the collected log files.</param>
        /// <param name="customProperties">The set of (key, value)-pair custom properties to log.</param>
        /// <param name="ex">The instance of a <see cref="System.Exception"/> being logged. This can be null and it's OK.</param>
        /// <param name="messageTemplate">The message template to use for logging purposes. It supports attribution e.g.:  "The value was {Age}"</param>
        /// <param name="propertyValues">The objects corresponding to properties named using attribution in the</param>
        public static void PostError(IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, params object[] propertyValues )
        {
            // This overload always asks for a balloon.
            PostError(true, tags, customProperties, ex, messageTemplate, propertyValues);
        }

        /// <summary>
        /// Logs the exception at Error level.
        /// </summary>
        /// <param name="showBalloon">If true, posts the message to the tray; otherwise, does not.</param>
        /// <param name="tags">Tags to associate with the message, usually the name of the component or class logging it. The tags are hierarchical and they help categorize and filter log messages, either real-time or in the collected log files.</param>
        /// <param name="customProperties">The set of (key, value)-pair custom properties to log.</param>
        /// <param name="ex">The instance of a <see cref="System.Exception"/> being logged. This can be null and it's OK.</param>
        /// <param name="messageTemplate">The message template to use for logging purposes. It supports attribution e.g.:  "The value was {Age}"</param>
        /// <param name="propertyValues">The objects corresponding to properties named using attribution in the</param>
        public static void PostError(bool showBalloon, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, params object[] propertyValues)
        {
            // Passing PostError itself means each inner exception of an AggregateException goes
            // back through this method. Nested aggregates are therefore flattened recursively at
            // Error level.
            PostWithAggregateHandling(PostError, LogType.Error, showBalloon, tags, customProperties, ex, messageTemplate, propertyValues);
        }

        /// <summary>
        /// This is a little helper method to handle aggregate exceptions. If the exception is an aggregate exception
        /// that has an inner exception, apply the log method for each nested exception. If the exception is 
        /// an aggregate exception with no inner exceptions, treat it as a regular exception.
        /// </summary>
        private static void PostWithAggregateHandling(PostDelegate postFunc, LogType logType, bool showBalloon, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, params object[] propertyValues)
        {
            // Only AggregateException is split up; any other exception, or null, is logged once as
            // given.
            if (ex is AggregateException aex)
            {
                PostAggregateExceptionHelper(postFunc, logType, showBalloon, tags, customProperties, aex, messageTemplate, propertyValues);
            }
            else
            {
                LogAndPostException(logType, showBalloon, tags, customProperties, ex, messageTemplate, propertyValues);
            }
        }

        /// <summary>
        /// Logs the exception as a Warning level
        /// </summary>
        /// <param name="showBalloon">If true, posts the message to the tray; otherwise, does not.</param>
        /// <param name="tags">Tags to associate with the message, usually the name of the component or class logging it. The tags are hierarchical and they help categorize and filter log messages, either real-time or in the collected log files.</param>
        /// <param name="customProperties">The set of (key, value)-pair custom properties to log.</param>
        /// <param name="ex">The instance of a <see cref="System.Exception"/> being logged. This can be null and it's OK.</param>
        /// <param name="messageTemplate">The message template to use for logging purposes. It supports attribution e.g.:  "The value was {Age}"</param>
        /// <param name="propertyValues">The objects corresponding to properties named using attribution in the</param>
        public static void PostWarning(bool showBalloon, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, params object[] propertyValues)
        {
            // Same flow as PostError at Warning level; inner exceptions come back through
            // PostWarning, so the level stays Warning.
            PostWithAggregateHandling(PostWarning, LogType.Warning, showBalloon, tags, customProperties, ex, messageTemplate, propertyValues);
        }

        public static void PostRetrieveCloudFileError(string sourceName, string resultCode, string fileUri, string locationUsed, Exception error)
        {
            PostRetrieveCloudFileError(null, sourceName, resultCode, fileUri, locationUsed, error);
        }

        /// <summary>
        /// The balloon text goes only through ShowBalloonDebug, so it is never displayed. The log
        /// entry is written at Warning, not Error.
        /// </summary>
        public static void PostRetrieveCloudFileError(IEnumerable<string> additionalLoggingTags, string sourceName, string resultCode, string fileUri, string locationUsed, Exception error)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Error retrieving cloud configuration: " + sourceName);
            sb.AppendLine("Result Code: " + resultCode);
            sb.AppendLine("Uri: " + fileUri);
            sb.AppendLine("Location Used: " + locationUsed);
            // The null-conditional keeps a null error from throwing here, leaving the "Error: "
            // line empty.
            sb.Append("Error: " + error?.ToString());
            TrayNotifier.ShowBalloonDebug(sb.ToString(), TrayNotifier.PostType.Error);

            // Copies the base tag list so that appending extra tags never changes the shared list.
            var loggingTags = new List<string>(Melvitia.Common.Utilities.Tags.CloudConfiguration);
            if (additionalLoggingTags != null)
            {
                loggingTags.AddRange(additionalLoggingTags);
            }

            // No log entry is written while Logging.Logger is null.
            Utils.Logging.Logger?.Log(LogType.Warning, loggingTags, new[]
            {
                KeyValuePairUtils.CreateStringPair("ResultCode", resultCode),
                KeyValuePairUtils.CreateStringPair("Uri", fileUri),
                KeyValuePairUtils.CreateStringPair("LocationUsed", locationUsed),
            },
            error,
            "Error retrieving cloud configuration: {ConfigName}. Reverting to a local backup version.",
            sourceName);
        }

        /// <summary>
        /// This is a little helper method to handle aggregate exceptions. If the exception is an aggregate exception
        /// that has an inner exception, call the postFunc for each nested exception. If the exception is 
        /// an aggregate exception with no inner exceptions, treat it as a regular exception.
        /// </summary>
        private static void PostAggregateExceptionHelper(PostDelegate postFunc, LogType logType, bool showBalloon, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, AggregateException aex, string messageTemplate, object[] propertyValues)
        {
            // If this is an aggregate exception that has no inner exception, then this is not really a collection of errors. Log it in appropriately.
            if (aex.InnerException == null)
            {
                // An aggregate with no inner exception is logged as itself rather than being
                // treated as an empty collection.
                LogAndPostException(logType, showBalloon, tags, customProperties, aex, messageTemplate, propertyValues);
                return;
            }

            // Handle aggregate exception and recurse on each inner exception.
            foreach (var exception in aex.InnerExceptions)
            {
                // Each inner exception is logged, and if asked, ballooned separately, with the
                // same template and values. A three-item aggregate gives three entries and up to
                // three balloons.
                postFunc(showBalloon, tags, customProperties, exception, messageTemplate, propertyValues);
            }
        }

        /// <summary>
        /// Invokes the supplied <paramref name="func"/> within a try/catch block, then logs and posts the error if an exception is thrown.
        /// Handy for wrapping a service method to log and post as an error without needing to deal with try/catch blocks directly.
        /// </summary>
        /// <typeparam name="TResult">A method which returns a TResult</typeparam>
        /// <param name="func">The <see cref="Func{TResult}"/> to execute.</param>
        /// <param name="tags">Tags to associate with the message, usually the name of the component or class logging it. The tags are hierarchical and they help categorize and filter log messages, either real-time or in the collected log files.</param>
        /// <param name="customProperties">The custom properties to include with the exception</param>
        /// <param name="messageTemplate">The message template to use for logging purposes. It supports attribution e.g.:  "The value was {Age}"</param>
        /// <param name="propertyValues">The objects corresponding to properties named using attribution in the message template.</param>
        /// <returns>The <typeparamref name="TResult"/> returned by the supplied func.</returns>
        internal static TResult CatchAndPostError<TResult>(Func<TResult> func, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
        {
            // Catches every Exception type through the generic overload.
            return CatchAndPostError<Exception, TResult>(func, tags, customProperties, messageTemplate, propertyValues);
        }

        /// <summary>
        /// Runs the func; an exception of the given type is posted as an error and the default
        /// result returned, any other exception passes through.
        /// </summary>
        internal static TResult CatchAndPostError<TException, TResult>(Func<TResult> func, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
            where TException : Exception
        {
            try
            {
                return func();
            }
            catch (TException ex)
            {
                PostError(tags, customProperties, ex, messageTemplate, propertyValues);
                return default;
            }
        }

        /// <summary>
        /// Invokes the supplied <paramref name="action"/> within a try/catch block, then logs and posts the error if an exception is thrown. 
        /// Handy for wrapping a service method to log and post as an error without needing to deal with try/catch blocks directly.
        /// </summary>
        /// <param name="action">The <see cref="Action"/> to execute.</param>
        /// <param name="tags">Tags to associate with the message, usually the name of the component or class logging it. The tags are hierarchical and they help categorize and filter log messages, either real-time or in the collected log files.</param>
        /// <param name="customProperties">The custom properties to include with the exception</param>
        /// <param name="messageTemplate">The message template to use for logging purposes. It supports attribution e.g.:  "The value was {Age}"</param>
        /// <param name="propertyValues">The objects corresponding to properties named using attribution in the message template.</param>
        internal static void CatchAndPostError(Action action, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, object[] propertyValues)
        {
            // Wraps the action as a Func so that the generic overload can be reused. IntPtr.Zero
            // is a placeholder result and is discarded.
            CatchAndPostError(() =>
            {
                action();

                return IntPtr.Zero;
            }, tags, customProperties, messageTemplate, propertyValues);
        }

        /// <summary>
        /// The log call comes before the balloon, so the entry is written even if showing the
        /// balloon fails.
        /// </summary>
        private static void LogAndPostException(LogType logType, bool showBalloon, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, object[] propertyValues)
        {
            Utils.Logging.Logger?.Log(logType, tags, customProperties, ex, messageTemplate, propertyValues);

            if (showBalloon)
            {
                // ex.Message is read with a null-conditional, so a null ex gives a null bubble
                // message.
                TrayNotifier.ShowBalloonForException(ex, bubbleMessage: ex?.Message);
            }
        }
    }
}
