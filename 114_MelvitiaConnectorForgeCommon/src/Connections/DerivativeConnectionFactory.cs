/*
 * Builds a derivative connection around a derivatives client that is resolved from a private
 * dependency-injection container, made anew on each Create call. The container registers a
 * configuration callback for the default-named three-legged options. That callback wires the
 * common HTTP pipeline with a token adapter over the given authentication, the shared logging
 * handler, and a request translation handler named "Derivative" that uses the nested parser.
 */
using Autodesk.DM.Wip;
using Autodesk.DM.Wip.Operations;
using Autodesk.Derivatives.Client;
using Melvitia.Common.Contracts;
using Melvitia.Derivative;
using Melvitia.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;

namespace Melvitia.Connector.Forge.Common.Connections
{
    internal static class DerivativeConnectionFactory
    {
        private const string _serviceName = "Derivative";

        public static IDerivativeConnection Create(IAuthentication authentication, Uri derivativeServiceUri, string requestIdPrefix)
        {
            return new DerivativeConnection(CreateDeriviativeClient(authentication, derivativeServiceUri, requestIdPrefix));
        }

        private static IDerivativesClient CreateDeriviativeClient(IAuthentication authentication, Uri derivativeServiceUri, string requestIdPrefix)
        {
            var services = new ServiceCollection();
            var logger = new Logger();
            // The callback runs when the options instance is created, so the adapter and handlers
            // are built then, and they share the logger made above.
            services.AddSingleton<IConfigureOptions<DerivativesThreeLeggedOptions>>(serviceProvider => new ConfigureNamedOptions<DerivativesThreeLeggedOptions>(Microsoft.Extensions.Options.Options.DefaultName, options =>
            {
                var tokenProvider = new TokenProviderAdapter(authentication);
                // Log entries are tagged with ServiceNames.WipApi, while the translation handler
                // below uses the "Derivative" name.
                var commonPipelineHandler = new CommonPipelineHandler(ServiceNames.WipApi, requestIdPrefix, logger);
                var requestTranslationHandler = new HttpRequestTranslationHandler(_serviceName, new DerivativeExceptionParser());
                // Only the URI's host and its path with query reach the pipeline; Uri.Host
                // excludes the scheme and port.
                CommonHttpPipelineConfiguration.ConfigureOptions(new DerivativesThreeLeggedOptionsAdapter(options), tokenProvider, commonPipelineHandler, requestTranslationHandler, 
                    derivativeServiceUri.Host, derivativeServiceUri.PathAndQuery);
            }));
            services.AddDerivativesClientThreeLegged();
            // Each call builds a new service provider, so clients and pipelines are not shared
            // between connections.
            return services.BuildServiceProvider().GetRequiredService<IDerivativesClient>();
        }

        /// <summary>
        /// Adapts the static lookup in Melvitia.Derivative.DerivativeExceptionParser to the
        /// IHttpResponseExceptionParser interface that the translation handler takes.
        /// </summary>
        private sealed class DerivativeExceptionParser : IHttpResponseExceptionParser
        {
            public string GetInternalErrorCode(Autodesk.Http.HttpResponseException httpResponseException)
            {
                return Melvitia.Derivative.DerivativeExceptionParser.TryGetDerivativeInternalErrorMessage(httpResponseException);
            }
        }
    }
}
