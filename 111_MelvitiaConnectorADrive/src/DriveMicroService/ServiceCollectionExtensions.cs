/*
 * Registers the drive service client with dependency injection. AddDriveMicroServiceThreeLegged
 * supplies a deferred callback that validates the options, splits the endpoint into host parts,
 * attaches a desktop-token request signer and the optional pipeline hook, and then passes retry
 * and breaker settings to GetDefaultOptions. AddDriveMicroService registers the REST client
 * infrastructure, the client factory as a singleton and the OAuth2 client wiring that consumes the
 * callback. The options object is captured by the lambda, so its values are read when the callback
 * runs, not when the registration method is called.
 */
using System;
using System.Linq;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.DevPortal;
using Autodesk.Http.GlobalSettings;
using Autodesk.Http.OAuth.Implementation;
using Autodesk.Http.Retry;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
namespace Melvitia.Connector.ADrive.DriveMicroService
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds the DriveMicroService 3legged client to the service collection, signing its requests with the desktop token provider.
        /// </summary>
        /// <param name="services">the services</param>
        /// <param name="driverMicroServiceOptions">the urls and configurations on every endpoint</param>
        public static IServiceCollection AddDriveMicroServiceThreeLegged(this IServiceCollection services, DriveMicroServiceOptions driverMicroServiceOptions)
        {
            return services.AddDriveMicroService((sp) =>
            {
                // The checks sit inside the callback, so invalid options surface when the callback
                // is invoked rather than when this method is called.
                Check.IsNotNull(driverMicroServiceOptions, nameof(driverMicroServiceOptions));
                
                Check.IsNotNull(driverMicroServiceOptions.Endpoint, nameof(DriveMicroServiceOptions.Endpoint));
                Check.IsNotNull(driverMicroServiceOptions.DesktopTokenProvider, nameof(DriveMicroServiceOptions.DesktopTokenProvider));
                Check.IsNotNull(driverMicroServiceOptions.DesktopTokenInvalidate, nameof(DriveMicroServiceOptions.DesktopTokenInvalidate));

                var scheme = driverMicroServiceOptions.Endpoint.Scheme;
                var host = driverMicroServiceOptions.Endpoint.Authority;
                var path = driverMicroServiceOptions.Endpoint.PathAndQuery;
                
                // Requests are signed by DesktopRequestSigner, which gets the token provider and
                // the invalidate callback from the options.
                RestClientOptions restClientOptions = new RestClientOptions
                {
                    Host = new UriFragment
                    {
                        Host = host,
                        Scheme = scheme,
                        Path = path,
                    },
                    
                    Authorization = new AuthorizationOptions()
                    {
                        CustomSigner = new DesktopRequestSigner(driverMicroServiceOptions.DesktopTokenProvider, driverMicroServiceOptions.DesktopTokenInvalidate)
                    }
                };

                if (driverMicroServiceOptions.ConfigurePipeline != null)
                {
                    // The modifier ignores its second argument and forwards only the pipeline to
                    // the caller's hook.
                    restClientOptions.PipelineModifiers.Add((pipeline, _) => driverMicroServiceOptions.ConfigurePipeline(pipeline));
                }

                // No OAuth2 pipeline options are passed (null); authorization comes from the
                // custom signer set above.
                return GetDefaultOptions(restClientOptions, null, driverMicroServiceOptions.Retries, driverMicroServiceOptions.CircuitBreaker, driverMicroServiceOptions.RetryAfter);
            });
        }

        private static IServiceCollection AddDriveMicroService(this IServiceCollection services, Func<IServiceProvider, ClientDefaultsOptions> gettor)
        {
            services.AddRestClient();
            // TryAdd keeps any factory already registered for IDriveMicroServiceClientFactory, so
            // a replacement registered earlier wins and repeated calls add no duplicate.
            services.TryAddSingleton<IDriveMicroServiceClientFactory, DriveMicroServiceClientFactory>();
            // Wires IDriveMicroService to be created through the factory using the defaults that
            // the gettor callback returns.
            services.AddOAuth2ClientWithDefaults<IDriveMicroService, IDriveMicroServiceClientFactory>(gettor);
            return services;
        }

        /// <summary>
        /// Retry backoff uses the library's default delta, minimum and maximum, with the given
        /// retry count and HTTP retry detection. Handler, link and breaker names carry an
        /// "IDriveMicroService-" prefix. Retry-After options are null when that support is off, and
        /// a circuit breaker policy is built only when a breaker config is given.
        /// </summary>
        private static ClientDefaultsOptions GetDefaultOptions(RestClientOptions restClientOptions, PipelineOptions oauthOptions, int retries, CircuitBreakerConfig breakerConfig, bool addRetryAfterSupport)
        {
            return new ClientDefaultsOptions
            {
                RestClientOptions = restClientOptions,
                OAuth2Options = oauthOptions,
                Retry = new ClientDefaultsRetryOptions
                {
                    Delta = RetryConstants.DefaultClientBackoff,
                    Min = RetryConstants.DefaultMinBackoff,
                    Max = RetryConstants.DefaultMaxBackoff,
                    Retries = retries,
                    GetStrategy = sp => new HttpRetryDetectionStrategy(),
                    HandlerName = "IDriveMicroService-RetryHandler",
                    RetryAfterHandlerName = "IDriveMicroService-RetryAfterHandler",
                    LinkName = "IDriveMicroService-RetryLink"
                },
                RetryAfter = !addRetryAfterSupport 
                    ? null 
                    : new ClientDefaultsRetryAfterOptions
                    {
                        BreakerName = "IDriveMicroService-RetryAfterCircuitBreaker",
                        Tolerance = RetryConstants.DefaultMaxBackoff,
                    },
                GetCircuitBreakerPolicy = breakerConfig == null
                    ? null
                    : new Func<IServiceProvider, ICircuitBreakerPolicy>(sp =>
                    {
                        // The policy is created for DriveMicroServiceException, and its predicate
                        // trips only when the response status is in the default break-code list.
                        return sp.GetRequiredService<ICircuitBreakerPolicyFactory>().CreatePolicy<DriveMicroServiceException>(
                            breakerConfig,
                            ex => CircuitBreakerPolicyFactory.DefaultBreakCodes.Contains(ex.Response.StatusCode));
                    })
            };
        }
    }
}
