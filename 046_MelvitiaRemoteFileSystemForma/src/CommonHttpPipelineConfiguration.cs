using System.Diagnostics.CodeAnalysis;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Http.Pipeline;
using Melvitia.Http;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// Helper class to configure Http pipeline for forma http calls
    /// </summary>
    public static class CommonHttpPipelineConfiguration
    {
        /// <summary>
        /// Adds common handlers to the http client pipeline
        /// </summary>
        /// <param name="pipeline">The http client pipeline</param>
        /// <param name="logger">The logger</param>
        /// <param name="serviceName">Name of the service</param>
        /// <param name="requestIdPrefix">Request id prefix</param>
        /// <param name="userId">Optional user id for logging</param>
        public static void ConfigurePipeline(IRestClientPipeline pipeline, ILogger logger, string serviceName, string requestIdPrefix, string userId = null)
        {
            // The pipeline itself is not checked here; only the logging inputs are.
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(serviceName, nameof(serviceName));
            Check.IsNotNull(requestIdPrefix, nameof(requestIdPrefix));

            // The request-id and user-id header names are passed down, so logged requests carry
            // the same headers the service receives.
            var handler = new CommonHttpPipelineHandler(serviceName, requestIdPrefix, logger, userId, ForgeConstants.RequestIdHeader, ForgeConstants.UserIdHeader);
            // Fully qualified because this class has the same name as the shared helper it
            // delegates to.
            Melvitia.Http.CommonHttpPipelineConfiguration.ConfigurePipeline(pipeline, handler);
        }

        /// <summary>
        /// Configures the HttpPipelineThreeLeggedOptions to be use in the common http pipeline wrappers
        /// </summary>
        /// <param name="options">Http pipeline options to be configured</param>
        /// <param name="authenticator">Three legged authenticator</param>
        /// <param name="logger">The logger</param>
        /// <param name="exceptionHandler">Custom exception handler</param>
        /// <param name="serviceName">Service name</param>
        /// <param name="requestIdPrefix">Request Id prefix</param>
        /// <param name="host">The host used for logging</param>
        /// <param name="path">The path used for logging</param>
        public static void ConfigureOptions(IHttpPipelineThreeLeggedOptions options, IAuthenticator authenticator, ILogger logger, IRestClientPipelineHandler? exceptionHandler, string serviceName, string requestIdPrefix, string host, string path)
        {
            Check.IsNotNull(options, nameof(options));
            Check.IsNotNull(authenticator, nameof(authenticator));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(serviceName, nameof(serviceName));
            Check.IsNotNull(requestIdPrefix, nameof(requestIdPrefix));
            Check.IsNotNull(host, nameof(host));
            Check.IsNotNull(path, nameof(path));

            // Adapts the three-legged authenticator to the token-provider contract the shared
            // pipeline expects.
            var tokenProvider = new TokenProviderAdapter(authenticator);
            Melvitia.Http.CommonHttpPipelineConfiguration.ConfigureOptions(
                options, tokenProvider, logger, exceptionHandler, serviceName,
                requestIdPrefix, ForgeConstants.RequestIdHeader, ForgeConstants.UserIdHeader,
                host, path);
        }

        /// <summary>
        /// Bridges IAuthenticator to ITokenProvider; it holds no token state of its own.
        /// </summary>
        private sealed class TokenProviderAdapter : ITokenProvider
        {
            private readonly IAuthenticator _authenticator;

            public TokenProviderAdapter(IAuthenticator authenticator)
            {
                Check.IsNotNull(authenticator, nameof(authenticator));
                _authenticator = authenticator;
            }

            string ITokenProvider.GetToken()
            {
                // Called for each request that needs a bearer token; caching is left to the
                // authenticator.
                return _authenticator.GetOAuth2AccessToken();
            }

            void ITokenProvider.InvalidateToken()
            {
                // Invalidation forces a refresh (true) rather than just dropping the token, so the
                // next GetToken returns a new one.
                _authenticator.RefreshOAuth2Token(true);
            }
        }
    }
}
