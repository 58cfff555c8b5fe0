/*
 * Builds a Polly handler that retries HTTP responses with status 500 or above, 408 or 429, but
 * only when they carry no Retry-After header. Up to three retries follow the first attempt, with
 * waits totalling 14 seconds, and each failed response is disposed before the next try.
 */
using Microsoft.Extensions.Http;
using Polly;
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http;
using System;

namespace Melvitia.RemoteFileSystem.AccDocs.Server
{
    internal class PollyHttpRetryPolicyHandler : PolicyHttpMessageHandler
    {
        public PollyHttpRetryPolicyHandler() : base(GetRetryPolicy())
        {
        }

        internal static IAsyncPolicy<HttpResponseMessage> GetRetryPolicy()
        {
            // Use Exponential Backoff with a base of 2 (2^1=2, 2^2=4, 2^3=8)
            return Policy
                .HandleResult<HttpResponseMessage>(response =>
                {
                    bool isTransientError = (int)response.StatusCode >= 500 ||
                        response.StatusCode == HttpStatusCode.RequestTimeout ||
                        response.StatusCode == (HttpStatusCode)429;
                    bool hasRetryAfterHeader = RetryInspection.HasRetryAfterHeader(response);
                    // Responses that do carry a Retry-After header are returned unchanged by this
                    // policy, as are all other status codes.
                    return isTransientError && !hasRetryAfterHeader;
                })
                .WaitAndRetryAsync(
                    retryCount: 3,
                    sleepDurationProvider: retryAttempt =>
                        TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)),
                    onRetry: (x, i) => x.Result?.Dispose());
        }
    }
}
