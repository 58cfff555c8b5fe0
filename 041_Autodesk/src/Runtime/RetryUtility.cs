/*
 * Runs a delegate repeatedly, sleeping a fixed interval after each failure and rethrowing once the
 * retries run out. RetryAction retries only on exceptions, while RetryAction2 also treats a
 * returned plain Result with a negative Code as a failure by throwing its Description into the
 * same catch path. Both block the calling thread while they wait.
 */
using Autodesk.Model.Results;
using System;
using System.Threading;
using static Autodesk.Model.Results.ProgressResult;

namespace Autodesk.Runtime
{
    public class RetryUtility
    {      
        /// <summary>
        /// With intRetries = 2, a failure sleeps, a second failure sleeps, and a third failure
        /// rethrows, so there are at most intRetries + 1 calls; zero or a negative count allows one
        /// call.
        /// </summary>
        public static object RetryAction(Func<object> FunctionToRetry, int intRetries = 60, int intTimeoutInMilliseconds = 5000)
        {
            object objResult = null;

            if (FunctionToRetry == null)
            {
                throw new ArgumentNullException("No function was passed to the retry action.");
            }

            do
            {
                try
                {
                    objResult = FunctionToRetry();
                    return objResult;
                }
                catch
                {
                    if (intRetries <= 0)
                        throw;
                    Console.WriteLine(DateTime.Now.ToString() + ":  An error occurred.  Retrying...");
                    Thread.Sleep(intTimeoutInMilliseconds);
                }
            } while (intRetries-- > 0);

            return objResult;
        }

        public static object RetryAction2(Func<object> FunctionToRetry, int intRetries = 60, int intTimeoutInMilliseconds = 5000)
        {
            object objResult = null;

            if (FunctionToRetry == null)
            {
                throw new ArgumentNullException("No function was passed to the retry action.");
            }

            do
            {
                try
                {
                    objResult = FunctionToRetry();
                    // Exact type match: a ProgressResult or other subclass is returned without its
                    // Code being checked.
                    if (objResult != null && objResult.GetType() == typeof(Result))
                    {
                        //We have a result, so we can check the result code!!
                        if (((Result)objResult).Code < 0 && intRetries > 0)
                        {
                            //We found error code, so we need to retry.
                            throw new Exception(((Result)objResult).Description);
                        }
                    }
                    
                    // On the last attempt a negative-code Result skips the throw and is returned
                    // to the caller.
                    return objResult;
                }
                catch
                {
                    if (intRetries <= 0)
                        throw;
                    Console.WriteLine(DateTime.Now.ToString() + ":  An error occurred.  Retrying...");
                    Thread.Sleep(intTimeoutInMilliseconds);
                }
            } while (intRetries-- > 0);

            return objResult;
        }
    }
}
