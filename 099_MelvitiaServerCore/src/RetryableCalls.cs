/*
 * Runs a call with one retry for .NET Remoting failures, then converts any final failure into a
 * provider-specific exception. RetryableProviderCall builds the message and exception factories
 * from the provider id and name and hands them to RetryableCall. The inner handler catches only
 * RemotingException. It cleans up, shows a warning balloon, logs, runs the repair action and calls
 * the action once more. Anything escaping that, including a failed retry, reaches the outer
 * handler, which cleans up again and throws the translated exception.
 */
using System;
using System.Globalization;
using Autodesk.Common.Logging;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Server.Core
{
    internal static class RetryableCalls
    {
        #region Basic Retryable Call

        static T RetryableCall<T>(Func<T> action, Action repairAction, Func<Exception, string> generateRemotingExceptionMessage, Func<Exception, Exception> generateFinalException, Action<Exception> cleanupAction)
        {
            try
            {
                // The nesting sends a failure of the repair or of the second action() call to the
                // outer catch, so it gets the same cleanup and translation; cleanupAction can
                // therefore run twice in one call.
                try
                {
                    return action();
                }
                catch (System.Runtime.Remoting.RemotingException re)
                {
                    cleanupAction?.Invoke(re);
                    var finalMessage = generateRemotingExceptionMessage?.Invoke(re) ?? re.Message;
                    TrayNotifier.ShowBalloonDebug(finalMessage, TrayNotifier.PostType.Warning);
                    Logging.Logger?.Log(Autodesk.Common.Logging.LogType.Warning, Common.Utilities.Tags.CoreProvider, re, finalMessage);

                    repairAction?.Invoke();
                    // Only one retry is made; a second remoting failure is not caught by this
                    // inner handler.
                    return action();
                }
            }
            catch (Exception ex)
            {
                cleanupAction?.Invoke(ex);
                // If no factory is given or it returns null, the bare throw rethrows the original
                // exception with its stack trace intact.
                var finalException = generateFinalException?.Invoke(ex);
                if (finalException != null)
                    throw finalException;
                else
                    throw;
            }
        }

        #endregion Basic Retryable Call

        #region PROVIDER RETRY

        public static T RetryableProviderCall<T>(Guid providerId, string providerName, Func<T> action, Action repairAction, Action<Exception> cleanupAction)
        {
            // The message is built from the action delegate's method signature rather than from
            // the exception, so the balloon names which call failed.
            string GenerateRemotingExceptionMessage(Exception re) => RemotingProviderExceptionMessage(providerName, action);
            Exception GenerateFinalException(Exception ex)
            {
                return ProviderFinalException(ex, providerId, providerName);
            }
            return RetryableCall(action, repairAction, GenerateRemotingExceptionMessage, GenerateFinalException, cleanupAction);
        }

        static string RemotingProviderExceptionMessage(string providerName, Delegate d)
        {
            return string.Format(CultureInfo.CurrentCulture, Properties.Resources.RemotingExceptionRetry, providerName, d.Method.ToString());
        }

        private static Exception ProviderFinalException(Exception ex, Guid providerId, string providerName)
        {
            // The HTTP test sits inside the expected test, so expected HTTP errors get the HTTP
            // type, other expected errors get the plain expected type, and everything else becomes
            // a ProviderException.
            if (ExpectedProviderException.IsExpectedException(ex))
            {
                if (ExpectedHttpProviderException.IsExpectedHttpException(ex))
                {
                    return CreateProviderExpectedHttpException(ex, providerId, providerName);
                }

                return CreateProviderExpectedException(ex, providerId, providerName);
            }

            return CreateProviderException(ex, providerId, providerName);
        }

        private static Exception CreateProviderExpectedException(Exception ex, Guid providerId, string providerName)
        {
            var finalMessage = AddFailureInfoToExceptionMessage(ex.Message, ex);
            return new ExpectedProviderException(providerId, providerName, ex, finalMessage);
        }

        private static Exception CreateProviderExpectedHttpException(Exception ex, Guid providerId, string providerName)
        {
            var finalMessage = AddFailureInfoToExceptionMessage(ex.Message, ex);
            return new ExpectedHttpProviderException(providerId, providerName, ex, finalMessage);
        }

        private static Exception CreateProviderException(Exception ex, Guid providerId, string providerName)
        {
            // Both flags are read from ex.Data entries, so whoever threw can mark authentication
            // or user-cancel failures for the ProviderException to carry.
            var isAuthenticationException = IsAuthenticationErrorDataFlagSet(ex);
            var isUserCancelledException = IsUserCancelledDataFlagSet(ex);
            var finalMessage = ex.Message;
            finalMessage = AddFailureInfoToExceptionMessage(finalMessage, ex);
            return new ProviderException(providerId, providerName, finalMessage, isAuthenticationException, isUserCancelledException, ex);
        }

        private static string AddFailureInfoToExceptionMessage(string message, Exception ex)
        {
            // Example: the message "Timeout" with Data["FailureInfo"] = "step 3" becomes
            // "Timeout", a newline, then "step 3". Without the key, the message is unchanged.
            var failureInfo = GetExceptionDataAsString(ex.Data, "FailureInfo");
            if (failureInfo != null)
            {
                message = message + Environment.NewLine + failureInfo;
            }
            return message;
        }

        static bool IsExceptionDataFlagSet(System.Collections.IDictionary data, string key)
        {
            if (!data.Contains(key))
            {
                return false;
            }

            var dataElement = data[key];

            // A stored bool is used as is. Other values go through Convert.ToBoolean, so the
            // string "True" gives true, a null value gives false, and a non-boolean string throws
            // FormatException.
            if (dataElement is bool element)
            {
                var result = (bool)element;
                return result;
            }
            else
            {
                return Convert.ToBoolean(dataElement, CultureInfo.InvariantCulture);
            }
        }

        static string GetExceptionDataAsString(System.Collections.IDictionary data, string key)
        {
            if (!data.Contains(key))
            {
                return null;
            }

            var dataElement = data[key];
            return dataElement.ToString();
        }

        static bool IsAuthenticationErrorDataFlagSet(Exception ex)
        {
            return IsExceptionDataFlagSet(ex.Data, ExceptionFactory.AuthenticationError);
        }

        static bool IsUserCancelledDataFlagSet(Exception ex)
        {
            return IsExceptionDataFlagSet(ex.Data, ExceptionFactory.UserCancelled);
        }

        #endregion PROVIDER RETRY
    }
}
