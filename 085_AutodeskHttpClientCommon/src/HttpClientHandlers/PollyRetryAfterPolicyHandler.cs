using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Http;
using Polly;

namespace Autodesk.HttpClient.Common.HttpClientHandlers
{
    /// <summary>
    /// Retries a response that carries a short Retry-After hint, up to three times, waiting as asked.
    /// </summary>
    internal sealed class PollyRetryAfterPolicyHandler : PolicyHttpMessageHandler
    {
        public PollyRetryAfterPolicyHandler() : base(RetryAfter())
        {
        }

        private static IAsyncPolicy<HttpResponseMessage> RetryAfter()
        {
            return Policy.HandleResult<HttpResponseMessage>(RetryInspection.IsRetryAfterResponse)
                .WaitAndRetryAsync(
                    3,
                    (retryCount, result, context) =>
                    {
                        var retryAfter = RetryInspection.GetRetryAfter(result?.Result) ?? throw new InvalidOperationException("Retry-After header is missing");
                        return retryAfter < TimeSpan.Zero ? TimeSpan.Zero : retryAfter;
                    },
                    (result, timeSpan, retryCount, context) =>
                    {
                        result.Result?.Dispose();
                        return Task.CompletedTask;
                    });
        }
    }
}
