using System;
using System.Linq;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Fluent.Implementation;
using Autodesk.Http.Retry;
using Microsoft.Extensions.DependencyInjection;

namespace Autodesk.Http.DevPortal
{
    /// <summary>
    /// Everything a client factory needs to build a client: address, signing, retries, Retry-After and circuit.
    /// </summary>
    public sealed class ClientDefaultsOptions
    {
        public RestClientOptions RestClientOptions { get; set; }

        public PipelineOptions OAuth2Options { get; set; }

        public ClientDefaultsRetryOptions Retry { get; set; }

        public ClientDefaultsRetryAfterOptions RetryAfter { get; set; }

        public Func<IServiceProvider, ICircuitBreakerPolicy> GetCircuitBreakerPolicy { get; set; }

        /// <summary>
        /// The usual defaults of a client named <paramref name="clientName"/>: one retry with the default
        /// backoff (when <paramref name="includeRetry"/>), Retry-After honoured up to the maximum backoff (when
        /// <paramref name="respectRetry"/>), and a circuit over the default break codes (when a config is given).
        /// The caller sets <see cref="RestClientOptions"/>.
        /// </summary>
        public static ClientDefaultsOptions GetDefaultOptions(string clientName, CircuitBreakerConfig circuitBreaker, bool includeRetry, bool respectRetry)
        {
            var options = new ClientDefaultsOptions();
            if (includeRetry)
            {
                options.Retry = new ClientDefaultsRetryOptions
                {
                    Delta = RetryConstants.DefaultClientBackoff,
                    Min = RetryConstants.DefaultMinBackoff,
                    Max = RetryConstants.DefaultMaxBackoff,
                    Retries = 1,
                    GetStrategy = _ => new HttpRetryDetectionStrategy(),
                    HandlerName = clientName + "-RetryHandler",
                    RetryAfterHandlerName = clientName + "-RetryAfterHandler",
                    LinkName = clientName + "-RetryLink",
                };
            }

            if (respectRetry)
            {
                options.RetryAfter = new ClientDefaultsRetryAfterOptions { BreakerName = clientName + "-RetryAfterCircuitBreaker", Tolerance = RetryConstants.DefaultMaxBackoff };
            }

            if (circuitBreaker != null)
            {
                options.GetCircuitBreakerPolicy = sp => sp.GetRequiredService<ICircuitBreakerPolicyFactory>()
                    .CreatePolicy<FluentRestException>(circuitBreaker, ex => ex.Response != null && CircuitBreakerPolicyFactory.DefaultBreakCodes.Contains(ex.Response.StatusCode));
            }

            return options;
        }
    }
}
