using System;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.DevPortal;

namespace Autodesk.A360.Client
{
    /// <summary>
    /// Shared options type for 2/3 legged clients.
    /// </summary>
    public abstract class A360SharedOptions
    {
        /// <summary>
        /// Element configuration.
        /// </summary>
        public RestClientOptions RestClientOptions { get; set; } = new RestClientOptions();
        
        /// <summary>
        /// Retries available. This must be greater than zero. If less than zero, no retries will be attempted.
        /// </summary>
        public int Retries { get; set; } = 3;

        /// <summary>
        /// Do respect the retry-after header in responses to set the retry interval.
        /// </summary>
        public bool RetryAfter { get; set; } = true;

        /// <summary>
        /// Initializes the default circuit breaker configuration.
        /// </summary>
        protected A360SharedOptions()
        {
            // The circuit opens when at least 60 percent of calls fail within a 13 second window
            // that has seen at least 16 calls, for example 10 failures out of 16, and stays open
            // for 15 seconds.
            CircuitBreaker = new CircuitBreakerConfig
            {
                DurationOfBreak = TimeSpan.FromSeconds(15),
                FailureThreshold = 0.60,
                MinimumThroughput = 16,
                Name = A360CircuitBreakerName,
                SamplingWindow = TimeSpan.FromSeconds(13)
            }; 
        }
        
        /// <summary>
        /// Circuit breaker configuration.
        /// </summary>
        public CircuitBreakerConfig CircuitBreaker { get; set; } 

        /// <summary>
        ///     Construct default <see cref="ClientDefaultsOptions" />. Hybrid-methof.
        /// </summary>
        /// <param name="oauthOptions">OAuth configuration.</param>
        /// <returns>The constructed default options object.</returns>
        protected ClientDefaultsOptions GetDefaultOptions(PipelineOptions oauthOptions)
        {
            // With Retries at zero or below, the retry step is left out of the pipeline entirely
            // rather than set to zero.
            var options =
                ClientDefaultsOptions.GetDefaultOptions(
                    "IA360Client",
                    CircuitBreaker,
                    includeRetry: Retries > 0,
                    respectRetry: RetryAfter);

            if (Retries > 0)
            {
                // Only a positive count overrides the default retry count, so 3 gives three
                // retries.
                options.Retry.Retries = Retries;
            }

            // The same options instances are handed over, so the returned defaults share them with
            // this object.
            options.RestClientOptions = RestClientOptions;
            options.OAuth2Options = oauthOptions;

            return options;
        }

        /// <summary>
        /// Circuit breaker name.
        /// </summary>
        public static readonly string A360CircuitBreakerName = "DefaultA360CircuitBreaker";
    }
}
