/*
 * Registers the S3 service client in a service collection: the REST client infrastructure,
 * S3ServiceApiFactory as the client factory, and IS3ServiceApi built with default options. A
 * callback that receives the service provider computes those defaults lazily from
 * S3ServiceApiOptions. They combine the endpoint, a fixed timeout, retry and Retry-After settings,
 * and an optional circuit breaker.
 */
using System;
using System.Linq;
using System.Net.Http;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Fluent;
using Autodesk.Http.Pipeline;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Autodesk.FileTransfer.Client.S3Service
{
    /// <summary>
    /// Service Collection Extensions for the S3Service
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds the s3Service api three legged.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="s3ServiceApiOptions">The s3Service api options.</param>
        internal static IServiceCollection AddS3ServiceApiThreeLegged(
            this IServiceCollection services,
            S3ServiceApiOptions s3ServiceApiOptions)
        {
            // This lambda runs when the client defaults are requested, so the checks below fire
            // then and not at registration.
            return services.AddS3ServiceApi(sp =>
            {
                Check.IsNotNull(s3ServiceApiOptions, nameof(s3ServiceApiOptions));
                Check.IsNotNull(s3ServiceApiOptions.Endpoint, nameof(s3ServiceApiOptions.Endpoint));
                Check.IsNotNull(s3ServiceApiOptions.DesktopTokenProvider, nameof(s3ServiceApiOptions.DesktopTokenProvider));
                Check.IsNotNull(s3ServiceApiOptions.DesktopTokenInvalidate, nameof(s3ServiceApiOptions.DesktopTokenInvalidate));

                // Scheme, host, path-with-query and query are read from the endpoint and
                // recombined as the client's host fragment.
                var scheme = s3ServiceApiOptions.Endpoint.Scheme;
                var host = s3ServiceApiOptions.Endpoint.Host;
                var path = s3ServiceApiOptions.Endpoint.PathAndQuery;
                var query = s3ServiceApiOptions.Endpoint.Query;

                // The client timeout is fixed at 150 seconds, whatever the options say.
                var restClientOptions = new RestClientOptions
                {
                    Host = new UriFragment { Host = host, Scheme = scheme, Path = path, Query = query },
                    Timeout = TimeSpan.FromSeconds(150)
                };

                // The hook takes only the pipeline, so it is adapted to the modifier signature by
                // ignoring the second argument.
                if (s3ServiceApiOptions.ConfigurePipeline != null)
                {
                    restClientOptions.PipelineModifiers.Add(
                        (pipeline, lsp) => s3ServiceApiOptions.ConfigurePipeline(pipeline));
                }

                // OAuth2 pipeline options are passed as null.
                return GetDefaultOptions(
                    restClientOptions,
                    null,
                    s3ServiceApiOptions.Retries,
                    s3ServiceApiOptions.CircuitBreaker,
                    s3ServiceApiOptions.RetryAfter
                );
            });
        }
        /// <summary>
        /// Adds the policy registry and s3Service api
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="getDefaultOptionsFunc">The s3Service default options</param>
        private static IServiceCollection AddS3ServiceApi(
            this IServiceCollection services,
            Func<IServiceProvider, ClientDefaultsOptions> getDefaultOptionsFunc)
        {
            // Add/TryAdd needed dependencies, guidance is how to application should set up context
            services.AddRestClient();

            // TryAdd keeps any factory already registered for this interface; this one is used
            // only when none exists.
            services.TryAddSingleton<IS3SerivceApiClientFactory, S3ServiceApiFactory>();
            // IS3ServiceApi is then resolved through that factory, using the lazily computed
            // defaults.
            services.AddOAuth2ClientWithDefaults<IS3ServiceApi, IS3SerivceApiClientFactory>(
                getDefaultOptionsFunc: getDefaultOptionsFunc);

            return services;
        }

        /// <summary>
        /// The handler, link and breaker names all carry the IS3ServiceApi prefix, which tells them
        /// apart from other clients' entries.
        /// </summary>
        private static ClientDefaultsOptions GetDefaultOptions(
            RestClientOptions restClientOptions,
            PipelineOptions oauthOptions,
            int retries,
            CircuitBreakerConfig? breakerConfig,
            bool addRetryAfterSupport)
        {
            // The backoff step and bounds come from library constants, so only the retry count
            // varies. RetryAfter is null when disabled; otherwise its breaker's Tolerance is the
            // default maximum backoff. The circuit breaker is created only when a config exists.
            // It counts only S3ServiceApiException whose response status is in DefaultBreakCodes.
            return new ClientDefaultsOptions
            {
                RestClientOptions = restClientOptions,
                OAuth2Options = oauthOptions,
                Retry = new ClientDefaultsRetryOptions
                {
                    Delta = Http.Retry.RetryConstants.DefaultClientBackoff,
                    Min = Http.Retry.RetryConstants.DefaultMinBackoff,
                    Max = Http.Retry.RetryConstants.DefaultMaxBackoff,
                    Retries = retries,
                    GetStrategy = sp => new Http.Retry.HttpRetryDetectionStrategy(),
                    HandlerName = "IS3ServiceApi-RetryHandler",
                    RetryAfterHandlerName = "IS3ServiceApi-RetryAfterHandler",
                    LinkName = "IS3ServiceApi-RetryLink",
                },
                RetryAfter = !addRetryAfterSupport ? default(ClientDefaultsRetryAfterOptions) : new ClientDefaultsRetryAfterOptions()
                {
                    BreakerName = "IS3ServiceApi-RetryAfterCircuitBreaker",
                    Tolerance = Http.Retry.RetryConstants.DefaultMaxBackoff,
                },
                GetCircuitBreakerPolicy = breakerConfig != null ? (sp =>
                sp.GetRequiredService<ICircuitBreakerPolicyFactory>().CreatePolicy<S3ServiceApiException>(
                    breakerConfig,
                    ex => CircuitBreakerPolicyFactory.DefaultBreakCodes.Contains(ex.Response.StatusCode))) : default(Func<IServiceProvider, ICircuitBreakerPolicy?>),
            };
        }
    }
}
