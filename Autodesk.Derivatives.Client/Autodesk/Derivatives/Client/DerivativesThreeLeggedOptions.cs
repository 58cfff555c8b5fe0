using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;

namespace Autodesk.Derivatives.Client
{
    /// <summary>
    /// Settings of a derivatives client acting for the signed-in user.
    /// </summary>
    public class DerivativesThreeLeggedOptions
    {
        public Func<CancellationToken, Task<string>> DesktopTokenProvider { get; set; } = _ => Task.FromResult("");

        /// <summary>Called when the service rejects the token, so the next call fetches a new one.</summary>
        public Action DesktopTokenInvalidate { get; set; } = () => { };

        public RestClientOptions RestClientOptions { get; set; } = new RestClientOptions();

        /// <summary>How many times a call that failed with a server error or 429 is sent again.</summary>
        public int Retries { get; set; }

        /// <summary>Whether a retry waits for the service's Retry-After time.</summary>
        public bool RetryAfter { get; set; }

        public CircuitBreakerConfig CircuitBreaker { get; set; } = new CircuitBreakerConfig();
    }
}
