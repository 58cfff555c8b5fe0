using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Http;
using Polly;

namespace Melvitia.RemoteFileSystem.Forma.Server
{
    /// <summary>
    /// Retries a response that carries a Retry-After hint, up to three times, waiting as asked but
    /// never longer than the given number of seconds.
    /// </summary>
    internal sealed class PollyRetryAfterPolicyHandler : PolicyHttpMessageHandler
    {
        public PollyRetryAfterPolicyHandler(int maxRetryAfterSeconds) : base(RetryAfter(TimeSpan.FromSeconds(maxRetryAfterSeconds)))
        {
        }

        private static IAsyncPolicy<HttpResponseMessage> RetryAfter(TimeSpan maxRetryAfter)
        {
            return Policy.HandleResult<HttpResponseMessage>(RetryInspection.IsRetryAfterResponse)
                .WaitAndRetryAsync(
                    3,
                    (retryCount, result, context) =>
                    {
                        var retryAfter = RetryInspection.GetRetryAfter(result?.Result) ?? throw new InvalidOperationException("Retry-After header is missing");
                        return retryAfter < TimeSpan.Zero ? TimeSpan.Zero : retryAfter > maxRetryAfter ? maxRetryAfter : retryAfter;
                    },
                    (result, timeSpan, retryCount, context) =>
                    {
                        result.Result?.Dispose();
                        return Task.CompletedTask;
                    })
                .WithPolicyKey("headerPolicyKey");
        }
    }
}
