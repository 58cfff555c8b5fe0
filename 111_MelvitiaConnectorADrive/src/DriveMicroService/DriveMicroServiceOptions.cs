/*
 * Settings passed to AddDriveMicroServiceThreeLegged: desktop token callbacks, endpoint, retry
 * count, Retry-After switch, optional circuit breaker config and optional pipeline hook. All
 * properties are settable. Registration reads them when its options callback runs. If the
 * constructor's optional arguments are left out, retries default to 3 and Retry-After handling is
 * on.
 */
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Fluent;
using Autodesk.Http.Pipeline;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Connector.ADrive.DriveMicroService
{
    public class DriveMicroServiceOptions
    {
        /// <summary>
        /// Called with a cancellation token to get the token that DesktopRequestSigner uses to sign
        /// requests; registration rejects null.
        /// </summary>
        public Func<CancellationToken, Task<string>> DesktopTokenProvider { get; set; }

        /// <summary>
        /// Handed to DesktopRequestSigner together with the provider; registration rejects null.
        /// </summary>
        public Action DesktopTokenInvalidate { get; set; }

        /// <summary>
        /// Split during registration into scheme, authority and path-and-query, so any query string
        /// becomes part of the base path.
        /// </summary>
        public Uri Endpoint { get; set; }

        /// <summary>
        /// Passed straight into the retry options as the retry count.
        /// </summary>
        public int Retries { get; set; }

        /// <summary>
        /// When false, no Retry-After options are built at all.
        /// </summary>
        public bool RetryAfter { get; set; }

        /// <summary>
        /// Null means no circuit breaker policy is created.
        /// </summary>
        public CircuitBreakerConfig CircuitBreaker { get; set; }

        /// <summary>
        /// Null means no pipeline modifier is added.
        /// </summary>
        public Action<IRestClientPipeline> ConfigurePipeline { get; set; }

        public DriveMicroServiceOptions(
            Func<CancellationToken, Task<string>> desktopTokenProvider,
            Action desktopTokenInvalidate,
            Uri endpoint, 
            CircuitBreakerConfig circuitBreaker, 
            Action<IRestClientPipeline> configurePipeline,
            int retries = 3,
            bool retryAfter = true)
        {
            DesktopTokenProvider = desktopTokenProvider;
            DesktopTokenInvalidate = desktopTokenInvalidate;
            Endpoint = endpoint;
            Retries = retries;
            RetryAfter = retryAfter;
            CircuitBreaker = circuitBreaker;
            ConfigurePipeline = configurePipeline;
        }
    }
}
