/*
 * Supplies shared HTTP settings: a circuit breaker configuration named after the caller, a
 * pipeline step that limits concurrent requests, and a check on a scopes string.
 */
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Pipeline;
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Autodesk.FileTransfer.Client
{
    internal sealed class CommonUtils : ICommonUtils
    {
        public CircuitBreakerConfig CreateCircuitBreakerConfig(string name)
        {
            var circuitBreakerConfig = new CircuitBreakerConfig
            {
                DurationOfBreak = TimeSpan.FromSeconds(15), // 15 seconds.
                FailureThreshold = 0.6, // 60 %.
                MinimumThroughput = 16,
                Name = name + "-CircuitBreaker",
                SamplingWindow = TimeSpan.FromSeconds(13), // 13 seconds.
            };
            return circuitBreakerConfig;
        }

        public void ConfigurePipeline(IRestClientPipeline pipeline)
        {
            // The limit is read from the process-wide ServicePointManager.DefaultConnectionLimit
            // at the time of the call, so changing that setting later does not alter a pipeline
            // already configured.
            int concurrencyLimit = ServicePointManager.DefaultConnectionLimit;
            var concurrencyControlHandler = new ConcurrencyControlHandler(concurrencyLimit);
            // Added first, so it sits ahead of any handlers already in the pipeline.
            pipeline.AddHandlerFirst(concurrencyControlHandler);
        }

        /// <summary>
        /// The "script" test ignores case because the string is lowered first; a string that passes
        /// it must still match the pattern from start to end, or an ArgumentException is thrown.
        /// </summary>
        public static void ValidateScopes(string scopes)
        {
            // Empty scopes are allowed.
            if (string.IsNullOrWhiteSpace(scopes))
                return;

            // Only single scope or comma separated list of scopes are allowed. Scopes can't include script.
            if (scopes.ToLowerInvariant().Contains("script") ||
                !Regex.IsMatch(scopes, "^[\\w\\d-,\\.]+$", RegexOptions.IgnoreCase))
            {
                throw new ArgumentException("Scopes content is invalid", nameof(scopes));
            }
        }
    }

}
