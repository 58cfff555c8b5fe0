/*
 * Exposes a DerivativesThreeLeggedOptions instance through the IHttpPipelineThreeLeggedOptions
 * interface so pipeline code can read and configure it. Every property getter and setter forwards
 * straight to the wrapped object. The adapter therefore keeps no state of its own, and a value set
 * here is seen by any other holder of the same options instance. The constructor checks the
 * options with IsNotNull before storing them.
 */
namespace Melvitia.Derivative
{
    using Autodesk.Derivatives.Client;
    using Autodesk.Extensions;
    using Autodesk.Http;
    using Autodesk.Http.CircuitBreaker;
    using Melvitia.Http;
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class DerivativesThreeLeggedOptionsAdapter : IHttpPipelineThreeLeggedOptions
    {
        private readonly DerivativesThreeLeggedOptions _options;
        public DerivativesThreeLeggedOptionsAdapter(DerivativesThreeLeggedOptions options)
        {
            options.IsNotNull(nameof(options));
            _options = options;
        }


        /// <summary>
        /// The desktop token provider and its invalidate action are handed through as the same
        /// delegate references, not wrapped or copied into new delegates.
        /// </summary>
        public Func<CancellationToken, Task<string>?> DesktopTokenProvider
        {
            get => _options.DesktopTokenProvider;
            set => _options.DesktopTokenProvider = value;
        }

        public Action DesktopTokenInvalidate
        {
            get => _options.DesktopTokenInvalidate;
            set => _options.DesktopTokenInvalidate = value;
        }


        public RestClientOptions RestClientOptions
        {
            get => _options.RestClientOptions;
            set => _options.RestClientOptions = value;
        }

        public int Retries
        {
            get => _options.Retries;
            set => _options.Retries = value;
        }

        public bool RetryAfter
        {
            get => _options.RetryAfter;
            set => _options.RetryAfter = value;
        }

        public CircuitBreakerConfig CircuitBreaker
        {
            get => _options.CircuitBreaker;
            set => _options.CircuitBreaker = value;
        }
    }
}
