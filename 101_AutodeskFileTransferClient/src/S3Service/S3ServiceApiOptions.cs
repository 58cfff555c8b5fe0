/*
 * Immutable settings that S3ServiceCreator fills and AddS3ServiceApiThreeLegged reads to set up
 * the S3 client. They hold the endpoint, token callbacks, retry count, Retry-After switch, circuit
 * breaker config and a pipeline hook.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Pipeline;

namespace Autodesk.FileTransfer.Client.S3Service
{
    internal class S3ServiceApiOptions
    {
        #region properties

        /// <summary>
        /// Must be non-null, but this is checked only when the client defaults are computed, not
        /// here.
        /// </summary>
        public Func<CancellationToken, Task<string>> DesktopTokenProvider { get; }

        public Action DesktopTokenInvalidate { get; }

        public Uri Endpoint { get; }

        /// <summary>
        /// Passed straight into the retry options as the retry count.
        /// </summary>
        public int Retries { get; }

        public bool RetryAfter { get; }

        /// <summary>
        /// May be null, in which case no circuit breaker policy is added.
        /// </summary>
        public CircuitBreakerConfig CircuitBreaker { get; }

        /// <summary>
        /// Optional; when it is null, the pipeline gets no extra modifier.
        /// </summary>
        public Action<IRestClientPipeline> ConfigurePipeline { get; }
        #endregion
        #region constructor

        /// <summary>
        /// retryAfter defaults to true, which adds Retry-After handling; false leaves it out.
        /// </summary>
        public S3ServiceApiOptions(
            Func<CancellationToken, Task<string>> desktopTokenProvider,
            Action desktopTokenInvalidate,
            Uri endpoint,
            CircuitBreakerConfig circuitBreaker,
            Action<IRestClientPipeline> configurePipeline,
            int retries,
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
        #endregion
    }
}
