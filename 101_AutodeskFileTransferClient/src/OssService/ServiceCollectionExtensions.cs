/*
 * Registers the OSS service API client with dependency injection. AddOssServiceApiThreeLegged
 * supplies a factory delegate that checks the options, splits the endpoint URI into the REST
 * client's host fragment and attaches a DesktopRequestSigner. It then passes the result to
 * GetDefaultOptions, which adds retry settings, optional retry-after handling and, when a breaker
 * config is present, a circuit breaker policy. AddOssServiceApi wires the REST client, the client
 * factory and the OAuth2 client registration around that delegate.
 */
using System;
using System.Linq;
using System.Net;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.DevPortal;
using Autodesk.Http.GlobalSettings;
using Autodesk.Http.OAuth.Implementation;
using Autodesk.Http.OAuth2;
using Autodesk.Http.Retry;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Autodesk.FileTransfer.Client.OssService
{
    /// <summary>
    /// Client default service collection extensions
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        internal static IServiceCollection AddOssServiceApiThreeLegged(this IServiceCollection services, OssServiceApiOptions ossServiceApiOptions)
        {
            // The option checks sit inside the delegate, so they run when AddOssServiceApi's
            // registration invokes it, not when this method is called.
            return AddOssServiceApi(services, sp =>
            {
                Check.IsNotNull(ossServiceApiOptions, nameof(ossServiceApiOptions));
                Check.IsNotNull(ossServiceApiOptions.Endpoint, nameof(ossServiceApiOptions.Endpoint));
                Check.IsNotNull(ossServiceApiOptions.DesktopTokenProvider, nameof(ossServiceApiOptions.DesktopTokenProvider));
                Check.IsNotNull(ossServiceApiOptions.DesktopTokenInvalidate, nameof(ossServiceApiOptions.DesktopTokenInvalidate));

                // The endpoint URI is split into its parts because RestClientOptions takes a
                // UriFragment rather than a Uri.
                var ossServiceEnvScheme = ossServiceApiOptions.Endpoint.Scheme;
                var ossServiceEnvHost = ossServiceApiOptions.Endpoint.Host;
                var ossServiceApiPath = ossServiceApiOptions.Endpoint.PathAndQuery;
                var ossServiceApiQuery = ossServiceApiOptions.Endpoint.Query;

                // Besides the host, the options set a fixed 150-second timeout and authorize
                // requests through a custom signer built from the token provider and invalidate
                // callback.
                var pwbOptions = new RestClientOptions
                {
                    Host = new UriFragment
                    {
                        Host = ossServiceEnvHost,
                        Scheme = ossServiceEnvScheme,
                        Path = ossServiceApiPath,
                        Query = ossServiceApiQuery,
                    },
                    Timeout = TimeSpan.FromSeconds(150),
                    Authorization = new AuthorizationOptions
                    {
                        CustomSigner = new DesktopRequestSigner(ossServiceApiOptions.DesktopTokenProvider, ossServiceApiOptions.DesktopTokenInvalidate)
                    },
                };

                // The pipeline hook is optional. When it is set, it is wrapped so that the
                // modifier's second argument is ignored.
                if (ossServiceApiOptions.ConfigurePipeline != null)
                {
                    pwbOptions.PipelineModifiers.Add((pipeline, _) => ossServiceApiOptions.ConfigurePipeline(pipeline));
                }

                // Null is passed for the OAuth2 pipeline options, so authorization is configured
                // only through the custom signer above.
                return GetDefaultOptions(pwbOptions, null, ossServiceApiOptions.Retries, ossServiceApiOptions.CircuitBreaker, ossServiceApiOptions.RetryAfter);
            });
        }

        private static IServiceCollection AddOssServiceApi(this IServiceCollection services, Func<IServiceProvider, ClientDefaultsOptions> getDefaultOptionsFunc)
        {
            services.AddRestClient();
            // TryAddSingleton keeps any factory already registered for
            // IOssSerivceApiClientFactory, so a caller can register its own first.
            services.TryAddSingleton<IOssSerivceApiClientFactory, OssServiceApiFactory>();
            services.AddOAuth2ClientWithDefaults<IOssServiceApi, IOssSerivceApiClientFactory>(getDefaultOptionsFunc);
            return services;
        }

        /// <summary>
        /// Builds the shared client defaults from the REST options, the retry count, an optional
        /// breaker config and a flag for retry-after support.
        /// </summary>
        private static ClientDefaultsOptions GetDefaultOptions(
            RestClientOptions restClientOptions,
            PipelineOptions oauthOptions,
            int retries,
            CircuitBreakerConfig breakerConfig,
            bool addRetryAfterSupport)
        {
            // Backoff bounds come from RetryConstants, and the fixed handler, link and breaker
            // names tie these handlers to IOssServiceApi. Retry-after options are created only
            // when addRetryAfterSupport is true and are null otherwise, with their tolerance set
            // to the default maximum backoff.
            ClientDefaultsOptions defaults = new ClientDefaultsOptions
            {
                RestClientOptions = restClientOptions,
                OAuth2Options = oauthOptions,
                Retry = new ClientDefaultsRetryOptions
                {
                    Delta = RetryConstants.DefaultClientBackoff,
                    Min = RetryConstants.DefaultMinBackoff,
                    Max = RetryConstants.DefaultMaxBackoff,
                    Retries = retries,
                    GetStrategy = (serviceProvider) => new HttpRetryDetectionStrategy(),
                    HandlerName = "IOssServiceApi-RetryHandler",
                    RetryAfterHandlerName = "IOssServiceApi-RetryAfterHandler",
                    LinkName = "IOssServiceApi-RetryLink"
                },
                RetryAfter = addRetryAfterSupport ? new ClientDefaultsRetryAfterOptions
                {
                    BreakerName = "IOssServiceApi-RetryAfterCircuitBreaker",
                    Tolerance = RetryConstants.DefaultMaxBackoff
                } : null
            };

            // Without a breaker config, GetCircuitBreakerPolicy stays unset and no breaker policy
            // is supplied.
            if (breakerConfig != null)
            {
                // The policy is created lazily from the provider's ICircuitBreakerPolicyFactory.
                // It counts only OssServiceApiException failures whose response status code is in
                // CircuitBreakerPolicyFactory.DefaultBreakCodes.
                defaults.GetCircuitBreakerPolicy = (serviceProvider) => serviceProvider
                .GetRequiredService<ICircuitBreakerPolicyFactory>()
                .CreatePolicy<OssServiceApiException>(breakerConfig, ex => CircuitBreakerPolicyFactory.DefaultBreakCodes.Contains(ex.Response.StatusCode), null, Enumerable.Empty<HttpStatusCode>());
            }

            return defaults;
        }
    }
}
