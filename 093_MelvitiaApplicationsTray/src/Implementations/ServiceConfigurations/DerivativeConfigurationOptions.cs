/*
 * Supplies the setup for the derivative client's three-legged options through the
 * Microsoft.Extensions.Options configure-options mechanism. The configuration lambda captures the
 * constructor arguments and runs later, when the options are built. At that point it wraps the
 * options in an adapter and applies the shared HTTP pipeline configuration, using a
 * service-specific exception handler and request ID prefix. It then adds a handler that runs
 * before the HttpHandler.
 */
using Autodesk.Common.Logging;
using Autodesk.Derivatives.Client;
using Autodesk.Http;
using Autodesk.Http.Pipeline;
using Autodesk.Extensions;
using Melvitia.Derivative;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma;
using Melvitia.RemoteFileSystem.Forma.Utilities;
using Microsoft.Extensions.Options;

namespace Melvitia.Applications.Tray.Implementations.ServiceConfigurations
{
    internal sealed class DerivativeConfigurationOptions : ConfigureNamedOptions<DerivativesThreeLeggedOptions>
    {
        /// <summary>
        /// Passed both to the exception handler factory and to the shared pipeline configuration,
        /// so both see the same service name.
        /// </summary>
        private const string _serviceName = "Derivative";
        /// <summary>
        /// Handed to the shared pipeline configuration as the request ID prefix.
        /// </summary>
        private const string _requestIdPrefix = "AccDocsConnector2.0_";

        public DerivativeConfigurationOptions(IAuthenticator authenticator, ITrayConfigurationSettings settings,
            IHttpRequestExceptionHandlerFactory exceptionHandlerFactory, ILogger logger)
            : base("", options => ConfigureDerivativeAction(options, authenticator, settings, exceptionHandlerFactory, logger))
        {
            // These checks run after the base constructor has stored the lambda, but before any
            // options are built. A null argument therefore fails at construction, not on first
            // use.
            Check.IsNotNull(authenticator, nameof(authenticator));
            Check.IsNotNull(settings, nameof(settings));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(exceptionHandlerFactory, nameof(exceptionHandlerFactory));
        }

        private static void ConfigureDerivativeAction(DerivativesThreeLeggedOptions options, IAuthenticator authenticator, ITrayConfigurationSettings settings,
            IHttpRequestExceptionHandlerFactory exceptionHandlerFactory, ILogger logger)
        {
            var derivativeExternalApiUrl = settings.DerivativeHost;
            var derivativePath = settings.DerivativePath;

            // Later steps work through the adapter, whose RestClientOptions are used to add the
            // pipeline modifier below.
            var derivativesThreeLeggedOptionsAdapter = new DerivativesThreeLeggedOptionsAdapter(options);
            var parser = new DerivativeExceptionParser();
            // The DerivativeExceptionParser lets the created handler read failures in a way
            // specific to this service.
            var pipelineHandler = exceptionHandlerFactory.Create(_serviceName, parser);
            CommonHttpPipelineConfiguration.ConfigureOptions(
                derivativesThreeLeggedOptionsAdapter,
                authenticator,
                logger,
                pipelineHandler,
                _serviceName,
                _requestIdPrefix,
                derivativeExternalApiUrl,
                derivativePath);

            // Pipeline modifiers run when a pipeline is built. Each pipeline gets its own
            // DerivativeContentRegionHeaderHandler, inserted before the HttpHandler.
            derivativesThreeLeggedOptionsAdapter.RestClientOptions.PipelineModifiers.Add((pipeline, _) =>
            {
                pipeline.AddHandlerBefore<HttpHandler>(new DerivativeContentRegionHeaderHandler(logger));
            });
        }        
    }
}
