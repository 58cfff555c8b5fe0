/*
 * A message handler that retries transient server failures with exponential back-off and leaves
 * responses carrying a Retry-After header to other handling. GetRetryPolicy builds the policy; its
 * optional callback and wait function let a caller observe the retries and change the delays.
 */
using System;
using System.Net;
using System.Net.Http;
using Microsoft.Extensions.Http;
using Polly;

namespace Autodesk.HttpClient.Common.HttpClientHandlers
{
    public sealed class PollyHttpRetryPolicyHandler : PolicyHttpMessageHandler
    {
        public PollyHttpRetryPolicyHandler(): base(GetRetryPolicy())
        {
        }

        internal static IAsyncPolicy<HttpResponseMessage> GetRetryPolicy(Action onRetryCallback = null, Func<double, TimeSpan> waitAlgorithm = null)
        {
            // The wait function turns the computed number into a delay; by default it is read as
            // seconds.
            waitAlgorithm ??= TimeSpan.FromSeconds;

            return Policy
                .HandleResult<HttpResponseMessage>(IsTransientErrorWithoutRetryAfterHeader)
                .WaitAndRetryAsync(
                    3,
                    retryAttempt =>
                    {
                        // waiting 2 seconds for the fist retry,
                        // 4 seconds for the second one and 
                        // 8 seconds for the third one
                        double timeToWait = Math.Pow(2, retryAttempt);
                        return waitAlgorithm(timeToWait);
                    },
                     (httpResponseMessage, timespan) => { 
                         // The response being retried is disposed before the next attempt, because
                         // only the final response reaches the caller.
                         onRetryCallback?.Invoke();
                         (httpResponseMessage.Result as IDisposable)?.Dispose();
                    });
        }

        private static bool IsTransientErrorWithoutRetryAfterHeader(HttpResponseMessage response)
        {
            // For example, 503, 408 or 429 without a Retry-After header is retried up to three
            // times, while 404 is returned at once.
            bool isServerOverLoad =
                    (int)response.StatusCode >= 500 ||
                    response.StatusCode == HttpStatusCode.RequestTimeout ||
                    response.StatusCode == (HttpStatusCode)429;

            bool hasRetryAfterHeader = RetryInspection.HasRetryAfterHeader(response);

            return isServerOverLoad && !hasRetryAfterHeader;
        }
    }
}
