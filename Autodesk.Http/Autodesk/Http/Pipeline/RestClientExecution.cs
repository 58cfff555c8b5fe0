using System;
using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Fluent.Implementation;
using Polly;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// How one call is run: through the circuit breaker (if any), then the Retry-After gate (if any),
    /// then the retry policy (if any), around each attempt.
    /// </summary>
    public sealed class RestClientExecution
    {
        private DateTimeOffset _refuseUntil = DateTimeOffset.MinValue;

        private System.Net.HttpStatusCode _refuseStatus = System.Net.HttpStatusCode.ServiceUnavailable;

        public IAsyncPolicy Retry { get; set; }

        /// <summary>Longest Retry-After wait accepted; a longer one refuses calls until it has passed.</summary>
        public TimeSpan? RetryAfterTolerance { get; set; }

        public ICircuitBreakerPolicy CircuitBreaker { get; set; }

        public Task<T> ExecuteAsync<T>(Func<Task<T>> attempt)
        {
            Func<Task<T>> withRetry = Retry == null ? attempt : () => Retry.ExecuteAsync(attempt);
            Func<Task<T>> withRetryAfter = RetryAfterTolerance == null ? withRetry : () => RetryAfterAsync(withRetry);
            return CircuitBreaker == null ? withRetryAfter() : CircuitBreaker.ExecuteAsync(withRetryAfter);
        }

        private async Task<T> RetryAfterAsync<T>(Func<Task<T>> call)
        {
            for (int waits = 0; ; waits++)
            {
                if (DateTimeOffset.UtcNow < _refuseUntil)
                {
                    throw new RetryAfterBrokenCircuitException($"The service asked to wait until {_refuseUntil:O}.", null, _refuseStatus);
                }

                try
                {
                    return await call().ConfigureAwait(false);
                }
                catch (FluentRestException ex) when (RetryAfter(ex.Response) is TimeSpan wait)
                {
                    if (wait > RetryAfterTolerance.Value || waits >= 3)
                    {
                        _refuseUntil = DateTimeOffset.UtcNow + wait;
                        _refuseStatus = ex.Response.StatusCode;
                        throw new RetryAfterBrokenCircuitException($"The service asked to wait {wait}.", ex, _refuseStatus);
                    }

                    await Task.Delay(wait).ConfigureAwait(false);
                }
            }
        }

        private static TimeSpan? RetryAfter(HttpResponseMessage response)
        {
            var header = response?.Headers?.RetryAfter;
            if (header == null)
            {
                return null;
            }

            var wait = header.Date.HasValue ? header.Date.Value - DateTimeOffset.UtcNow : header.Delta;
            return wait < TimeSpan.Zero ? TimeSpan.Zero : wait;
        }
    }
}
