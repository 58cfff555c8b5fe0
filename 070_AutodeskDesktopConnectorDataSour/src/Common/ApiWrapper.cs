using System;
using System.Net;
using Autodesk.Common.Logging;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Runtime.CompilerServices;
    using System.Web.Script.Serialization;
    using Autodesk.DesktopConnector.DataSources.API.CoreServices;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

    internal static class ApiWrapper
    {
        /// <summary>
        /// Runs an API call with performance logging and converts every exception into a plain
        /// Exception whose message and Data carry the details. The inner exception and original
        /// stack are not kept.
        /// </summary>
        public static T Execute<T>(Func<T> func, ILogger iLogger, ExecutionContext executionContext, Func<Func<T>, string, ExecutionContext, IDictionary<string, string>, T> executeApiMethodWrapper = null, [CallerMemberName] string memberName = "")
        {
            if (func == null)
            {
                throw new ArgumentNullException(nameof(func));
            }

            bool isLoggerAvailable = iLogger != null;

            IPerformanceLog performanceLog = null;

            try
            {
                // Without a logger, the static Logging holder is left untouched, so no End call is
                // needed to balance it.
                if (isLoggerAvailable)
                {
                    Autodesk.DesktopConnector.DataSources.API.CoreServices.Logging.Begin(iLogger);
                    // The performance entry is logged at Critical level with the "DSCAPI" tag. It
                    // is timed until disposal in the finally block.
                    performanceLog = iLogger?.CreatePerformanceLog(LogType.Critical, new[] { "DSCAPI" }, null, "{MemberName}", memberName);
                }

                if (executeApiMethodWrapper != null)
                {
                    // A malformed handshake value makes deserialisation throw, and that error then
                    // goes through the general exception handler below.
                    var openTracingHandshake = ParseOpenTracingHandshake(executionContext);

                    return executeApiMethodWrapper.Invoke(func, memberName, executionContext, openTracingHandshake);
                }
                else
                {
                    return func();
                }
            }
            // Authentication issue causes AuthenticationFailedException to be thrown
            catch (AuthenticationFailedException authenticationFailedException)
            {
                if (iLogger != null)
                    iLogger.Log(LogType.Error, null, null, authenticationFailedException, "Authentication failure while executing method: {MemberName}", memberName);

                // Consumers tell authentication failures apart by the Data flags set below, not by
                // exception type.
                var newException = new Exception(authenticationFailedException.ToString());
                newException.Data.Add("AuthenticationError", true);
                newException.Data.Add("UserCancelled", authenticationFailedException.UserCancelledLogin);
                throw newException;
            }
            // While WebException and HttpRequestException, both seems to be thrown based on different type of connectivity issue
            // we are doing the native pipeline exception creation based on the inner exception of HttpRequestException to store
            // original stack. When pipeline wrapping the original expected exception its inner stack is removed.
            catch (HttpRequestException hre) when (hre.InnerException is WebException)
            {
                throw CreatePipelineExpectedException(HttpExpectedException.CreateRequestException(((WebException)(hre.InnerException)).Status, hre), iLogger, memberName);
            }
            catch (WebException webException)
            {
                throw CreatePipelineExpectedException(HttpExpectedException.CreateRequestException(webException.Status, webException), iLogger, memberName);
            }
            // Catch all handler for all ExpectedExceptions thrown by Desktop Connector DataSources API and derivatives created exteranlly.
            catch (ExpectedException e)
            {
                throw CreatePipelineExpectedException(e, iLogger, memberName);
            }
            // Catch all handler for all unexpected exceptions thrown within DataSource operations.
            catch (System.Exception ex)
            {
                if (iLogger != null)
                    iLogger.Log(LogType.Error, null, null, ex, "Exception thrown while executing: " + memberName, Array.Empty<object>());

                // The original unexpected exception is hidden as inner exception is not supported inside pipeline and instead an ExpectedException is thrown to the client.
                // The original exceptions is copied to the new youtput exception as custom data.
                var iex = new System.Exception(ex.Message);
                iex.Data.Add("FullExceptionToString", ex.ToString());
                // Data keys are copied as they are, and their values are turned into strings, so
                // the thrown exception carries only string data.
                foreach (DictionaryEntry entry in ex.Data)
                {
                    // NOTE: The string returned from ToString() might be null. If we allow it to
                    // be null, then the addition of the key to the dictionary will throw an exception
                    // about passing a null value to the key parameter, which is no good.
                    string value = entry.Value == null ? null : entry.Value.ToString();
                    iex.Data[entry.Key] = value;
                }
                throw iex;
            }
            finally
            {
                // Logging.End runs before the performance log is disposed.
                if (isLoggerAvailable)
                {
                    Autodesk.DesktopConnector.DataSources.API.CoreServices.Logging.End();
                }

                performanceLog?.Dispose();
            }
        }

        /// <summary>
        /// Adapts an Action to the Func&lt;bool&gt; path so both overloads share the same logging
        /// and exception handling. The true result is discarded.
        /// </summary>
        public static void Execute(Action action, ILogger iLogger, ExecutionContext executionContext, Action<Action, string, ExecutionContext, IDictionary<string, string>> executeApiMethodWrapper = null, [CallerMemberName] string memberName = "")
        {
            Func<Func<bool>, string, ExecutionContext, IDictionary<string, string>, bool> funcExecuteApiWrapper = null;
            if (executeApiMethodWrapper != null)
            {
                funcExecuteApiWrapper = (wrappedAction, apiMethodName, context, openTracingHandshake) => {
                    // passing the action as a hidden "closure", meaning that execute API doesn't even know about the inner function, and we can have a boolean generic for the Func version.
                    executeApiMethodWrapper(() => {wrappedAction();}, apiMethodName, context, openTracingHandshake);
                    return true;
                };
            }

            Execute(() => {
                action();
                return true;
            }, iLogger, executionContext, funcExecuteApiWrapper, memberName);
        }

        /// <summary>
        /// Creates a new ExpectedException object that wraps all standard members of input ExpectedException; specially the stack trace is lost by implementation.
        /// This method will attempt to create an exact copy of the input exception without copying the stack trace. This copy will be thrown to consumers to avoid sensitive data leaking as stack trace.
        /// </summary>
        /// <param name="expectedException">The expected exception thrown by DSC APIs.</param>
        /// <param name="iLogger">ILogger object to log entries</param>
        /// <param name="memberName">Name of the member invoker</param>
        /// <returns>Returns a new expected exception without stack trace.</returns>
        private static Exception CreatePipelineExpectedException(ExpectedException expectedException, ILogger iLogger, string memberName = "")
        {
            iLogger?.Log(LogType.Error, null, null, expectedException, "Expected Exception thrown while executing: " + memberName);
            var newExpectedException = new Exception(expectedException.Message);
            var data = newExpectedException.Data;

            // Data.Add throws on a duplicate key, so custom properties must have unique keys.
            // AllowAutoRetry is stored as a bool and dropped when its value is not "true" or
            // "false".
            foreach (KeyValuePair<string, string> entry in expectedException.GetCustomProperties())
            {
                if (entry.Key.Equals("ExpectedException.AllowAutoRetry", StringComparison.CurrentCulture))
                {
                    bool allowAutoRetryBool;
                    if(Boolean.TryParse(entry.Value, out allowAutoRetryBool))
                    { 
                        data.Add(entry.Key, allowAutoRetryBool);
                    }
                }
                else
                {
                    data.Add(entry.Key, entry.Value);
                }
            }

            string displayError = "DisplayError";
            // DisplayError is copied from the original Data, which must not already contain that
            // key from the custom properties, or Add throws.
            object obj = expectedException.Data[displayError];
            if (obj != (object)null)
            {
                data.Add(displayError, obj);
            }

            newExpectedException.HelpLink = expectedException.HelpLink;

            return newExpectedException;
        }

        /// <summary>
        /// An empty dictionary is returned when there is no handshake instruction, so the wrapper
        /// always receives a non-null map.
        /// </summary>
        private static IDictionary<string, string> ParseOpenTracingHandshake(ExecutionContext executionContext)
        {
            var openTracingProp = executionContext?.AdditionalInstructions?.FirstOrDefault(i => i.Name.Equals("OpenTracingHandshake", StringComparison.InvariantCultureIgnoreCase));
            if (openTracingProp == null)
            {
                return new Dictionary<string, string>();
            }
            var javaScriptSerializer = new JavaScriptSerializer();
            return javaScriptSerializer.Deserialize<Dictionary<string, string>>(openTracingProp.Value);
        }
    }
}
