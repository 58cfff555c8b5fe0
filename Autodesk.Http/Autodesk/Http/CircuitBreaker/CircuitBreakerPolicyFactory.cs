using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Autodesk.Http.Fluent.Implementation;
using Polly;

namespace Autodesk.Http.CircuitBreaker
{
    public sealed class CircuitBreakerPolicyFactory : ICircuitBreakerPolicyFactory
    {
        /// <summary>
        /// Statuses that say the service itself is in trouble.
        /// </summary>
        public static readonly IReadOnlyCollection<HttpStatusCode> DefaultBreakCodes = new[]
        {
            HttpStatusCode.InternalServerError,
            HttpStatusCode.BadGateway,
            HttpStatusCode.ServiceUnavailable,
            HttpStatusCode.GatewayTimeout,
            HttpStatusCode.RequestTimeout,
            (HttpStatusCode)429,
        };

        public ICircuitBreakerPolicy CreatePolicy<TException>(
            CircuitBreakerConfig config,
            Func<TException, bool> shouldBreak,
            Action<Exception, TimeSpan> onBreak = null,
            IEnumerable<HttpStatusCode> additionalBreakCodes = null)
            where TException : Exception
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            var extraCodes = new HashSet<HttpStatusCode>(additionalBreakCodes ?? Enumerable.Empty<HttpStatusCode>());
            var policy = Policy
                .Handle<TException>(ex => shouldBreak == null || shouldBreak(ex))
                .Or<FluentRestException>(ex => ex.Response != null && extraCodes.Contains(ex.Response.StatusCode))
                .AdvancedCircuitBreakerAsync(
                    config.FailureThreshold,
                    config.SamplingWindow,
                    config.MinimumThroughput,
                    config.DurationOfBreak,
                    (ex, span) => onBreak?.Invoke(ex, span),
                    () => { });
            return new CircuitBreakerPolicy(config.Name, policy);
        }
    }
}
