/*
 * Runs an action once and, on a RemotingException, logs it, runs the repair action and tries
 * exactly once more.
 */
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using System;
using System.Runtime.Remoting;

namespace Melvitia.AddIns.Host.Maf.Utilities
{
    internal static class RetryableCalls
    {
        internal static T RetryableCall<T>(ILogger logger, Func<T> action, Action repairAction,
            Func<RemotingException, string> generateRemotingExceptionMessage, Func<Exception, Exception> generateFinalException)
        {
            try
            {
                try
                {
                    return action();
                }
                catch (RemotingException ex)
                {
                    string message = generateRemotingExceptionMessage?.Invoke(ex) ?? ex.Message;
                    logger?.Log(LogType.Warning, Tags.CoreProvider, null, ex, message);

                    repairAction?.Invoke();

                    // This second attempt is not retried again; any failure goes to the outer
                    // handler.
                    return action();
                }
            }
            catch (Exception outerEx)
            {
                // Every failure lands here, remoting or not, including one from the repair action.
                // A null result from the callback rethrows the original exception with its stack
                // intact.
                Exception finalExceptionToThrow = generateFinalException?.Invoke(outerEx);
                if (finalExceptionToThrow != null)
                {
                    throw finalExceptionToThrow;
                }

                throw;
            }
        }
    }
}
