using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Pipeline;


namespace Autodesk.FileTransfer.Client.OssService
{
    /// <summary>
    /// Options for Autodesk.FileTransfer.Client.OssService
    /// </summary>
    internal class OssServiceApiOptions
    {
        #region properties

        /// <summary>
        /// Get/Set the Desktop Auth token provider
        /// </summary>
        public Func<CancellationToken, Task<string>> DesktopTokenProvider { get; }

        /// <summary>
        /// Get/Set Refresh from token provider
        /// </summary>
        public Action DesktopTokenInvalidate { get; }

        /// <summary>
        /// OssService Endpoint URI
        /// </summary>
        public Uri Endpoint { get; }

        /// <summary>
        /// Gets the retries counts number of retries pipeline attempts after transient network errors
        /// </summary>
        public int Retries { get; }

        /// <summary>
        /// Gets the RetryAfter determines whether Autodesk.Http added pipeline supports Retry-After header pipeline parameters
        /// </summary>
        public bool RetryAfter { get; }
        
        /// <summary>
        /// Gets the Circuit Breaker Config
        /// </summary>
        public CircuitBreakerConfig? CircuitBreaker { get; }
        
        /// <summary>
        /// Gets the Action to configure the pipeline
        /// </summary>
        public Action<IRestClientPipeline> ConfigurePipeline { get; }
        #endregion
        #region constructor

        /// <summary>
        /// Options for Autodesk.FileTransfer.Client.OssService
        /// </summary>
        public OssServiceApiOptions(
            Func<CancellationToken, Task<string>> desktopTokenProvider,
            Action desktopTokenInvalidate,
            Uri endpoint,
            CircuitBreakerConfig? circuitBreaker,
            Action<IRestClientPipeline> configurePipeline,
            int retries,
            bool retryAfter = true)
        {
            // Values are stored without checks; Retry-After support stays on unless false is
            // passed.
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
