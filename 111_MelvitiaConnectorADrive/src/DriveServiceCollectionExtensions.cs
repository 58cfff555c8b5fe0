/*
 * Registers the drive microservice client for user (three-legged) authentication. It builds
 * options that tie the sign-on service's tokens, the configured service address, a circuit breaker
 * and a request pipeline together, and then calls the microservice library's own registration.
 */
using System;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Pipeline;
using Melvitia.Connector.ADrive.DriveMicroService;
using Melvitia.Connector.Forge.Common;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.Properties;
using Melvitia.Connector.Forge.Common.Settings;
using Microsoft.Extensions.DependencyInjection;

namespace Melvitia.Connector.ADrive
{
    /// <summary>
    /// Extensions to configure dependency injection using Microsoft.Extensions.DependencyInjection.
    /// </summary>
    public static class DriveServiceCollectionExtensions
    {
        /// <summary>
        /// Adds Drive Service to the service container in the context of 3-legged authentication.
        /// </summary>
        /// <param name="services">The service container</param>
        /// <param name="sso">Provides SSO tokens</param>
        public static IServiceCollection AddDriveMicroServiceThreeLegged(this IServiceCollection services, ISingleSignOnService sso)
        {
            Check.IsNotNull(sso, "sso");

            var forgeSettings = new ServerSettings();

            // The first callback returns the current token wrapped in a completed task, passing
            // false. The refresh callback passes true.
            var options = new DriveMicroServiceOptions(
                (_) => System.Threading.Tasks.Task.FromResult(sso.GetOAuth2Token(false)),
                () => sso.RefreshOAuth2Token(true),
                new Uri(forgeSettings.DriveMicroserviceUri),
                new CircuitBreakerConfig
                {
                    DurationOfBreak = TimeSpan.FromSeconds(15.0),
                    FailureThreshold = 0.6,
                    MinimumThroughput = 16,
                    Name = "IDriveMicroService-CircuitBreaker",
                    SamplingWindow = TimeSpan.FromSeconds(13.0)
                },
                ConfigurePipeline,
                3
            );

            Melvitia.Connector.ADrive.DriveMicroService.ServiceCollectionExtensions.AddDriveMicroServiceThreeLegged(services, options);
            return services;
        }

        /// <summary>
        /// Each handler is added at the front of the pipeline, so the translation handler, added
        /// second, sits ahead of the concurrency limiter.
        /// </summary>
        private static void ConfigurePipeline(IRestClientPipeline pipeline)
        {
            // Concurrent requests are capped at the process-wide default connection limit that is
            // in effect when the pipeline is configured.
            var concurrencyControlHandler = new ConcurrencyControlHandler(System.Net.ServicePointManager.DefaultConnectionLimit);
            pipeline.AddHandlerFirst(concurrencyControlHandler);

            var exceptionParser = new DriveMicroServiceExceptionParser();
            // Uses the drive error parser so that translated failures carry the microservice's own
            // error code.
            var tracingPipelineHandler = new HttpRequestTranslationHandler("DriveMicroService", exceptionParser);
            pipeline.AddHandlerFirst(tracingPipelineHandler);
        }
    }
}
