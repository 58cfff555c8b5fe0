using System;
using Autodesk.A360.Client;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Fluent;
using Autodesk.Http.Fluent.Implementation;
using Autodesk.Http.OAuth.Implementation;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Extensions for registering an A360 client as a dependency.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds A360 support to the target services collections.
        /// This method only adds the factory, without binding
        /// to any specific configuration.
        /// </summary>
        /// <param name="services">The target service collection.</param>
        /// <returns>The service collection.</returns>
        public static IServiceCollection AddA360(this IServiceCollection services)
        {
            // A null collection fails here, before anything is registered.
            Check.IsNotNull(services, nameof(services));

            // The factory below depends on the REST client services, so they are registered first.
            services.AddRestClient();

            // TryAdd keeps the first factory registration, so repeated calls from the other Add
            // methods do not duplicate it.
            services.TryAddSingleton<IA360ClientFactory, A360ClientFactory>();

            return services;
        }

        /// <summary>
        /// Adds Bare A360 support to the target services collections.
        /// Call <see cref="A360BareOptions"/> to configure the client.
        /// </summary>
        /// <example>
        /// //configure the API options decoupled from the extensions.
        /// 
        /// var options = Options.Create(new A360BareOptions()
        /// {
        ///     RestClientOptions = { BaseUri = BaseUri },
        /// });
        /// 
        /// IServiceCollection services = new ServiceCollection();
        /// 
        /// services.AddA360ClientCustomBuilt();
        /// 
        /// IServiceProvider serviceProvider = services.BuildServiceProvider();
        /// 
        /// var s = serviceProvider.GetRequiredService&lt;IA360Client>();
        /// </example>
        /// <param name="services">The target service collection.</param>
        /// <returns>The service collection.</returns>
        public static IServiceCollection AddA360ClientCustomBuilt(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            // The client is built lazily on first resolve, so options configured after this call
            // but before the provider is built still apply. TryAdd means an earlier IA360Client
            // registration wins.
            services.TryAddSingleton<IA360Client>((sp) =>
            {
                var options = sp.GetRequiredService<IOptions<A360BareOptions>>().Value;

                // Both values are checked at resolve time, so a missing builder surfaces when
                // IA360Client is first requested, not at registration.
                Check.IsNotNull(options.RestClientOptions, nameof(options.RestClientOptions));
                Check.IsNotNull(options.Builder, nameof(options.Builder));

                return sp.GetRequiredService<IA360ClientFactory>().CreateBare(options.RestClientOptions, options.Builder);
            });

            // The factory is registered after the client so a single call is enough to make the
            // lambda above resolvable.
            return services.AddA360();
        }

        /// <summary>
        /// Adds 2-legged A360 client support to the target services collections.
        /// Generates a default build pattern for the client.
        /// </summary>
        /// <example>
        /// //configure the API for 2-legged.
        /// 
        /// services.Configure&lt;A360TwoLeggedOptions>(x =>
        /// {
        ///     x.RestClientOptions.BaseUri = BaseUri;
        ///     x.RestClientOptions.Authorization.AuthorizationType = AuthorizationType.TwoLegged;
        ///     x.OAuth2Options.ClientId = ClientId;
        ///     x.OAuth2Options.ClientSecret = ClientSecret;
        ///     x.OAuth2Options.Scopes = new[] {Scopes.Account_Read};
        /// });
        /// 
        /// services.AddA360ClientTwoLegged();
        /// 
        /// IServiceProvider serviceProvider = services.BuildServiceProvider();
        /// 
        /// var s = serviceProvider.GetRequiredService&lt;IA360Client>();
        /// </example>
        /// <param name="services">The target service collection.</param>
        /// <returns>The service collection.</returns>
        public static IServiceCollection AddA360ClientTwoLegged(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            return services.AddA360ClientDefault((sp) =>
            {
                // Options are read inside the callback, so they are bound when the client is first
                // built rather than when this method runs.
                var singleton = sp.GetRequiredService<IOptions<A360TwoLeggedOptions>>();

                var options = singleton.Value;

                Check.IsNotNull(options.RestClientOptions, nameof(options.RestClientOptions));
                Check.IsNotNull(options.OAuth2Options, nameof(options.OAuth2Options));

                // The OAuth2 options are passed through into the pipeline defaults, which is what
                // makes this the app-only sign-in path.
                return options.GetDefaultOptions();
            });
        }

        /// <summary>
        /// Adds 3-legged A360 client support to the target services collections.
        /// Generates a default build pattern for the client.
        /// </summary>
        /// <param name="services">The target service collection.</param>
        /// <returns>The service collection.</returns>
        public static IServiceCollection AddA360ClientThreeLegged(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            return services.AddA360ClientDefault((sp) =>
            {
                var singleton = sp.GetRequiredService<IOptions<A360ThreeLeggedOptions>>();

                var options = singleton.Value;

                Check.IsNotNull(options.RestClientOptions, nameof(options.RestClientOptions));
                // The invalidate callback is not checked, so it may be null here.
                Check.IsNotNull(options.DesktopTokenProvider, nameof(options.DesktopTokenProvider));
                Check.IsNotNull(options.DesktopTokenProvider, nameof(options.DesktopTokenProvider));

                // The signer is set on the shared options object before the defaults are built;
                // GetDefaultOptions sets it again with the same callbacks.
                options.RestClientOptions.Authorization.CustomSigner = new DesktopRequestSigner(options.DesktopTokenProvider, options.DesktopTokenInvalidate);

                return options.GetDefaultOptions();
            });
        }

        /// <summary>
        /// Adds A360 client support to the target services collections.
        /// Generates a default build pattern for the client.
        /// </summary>
        /// <param name="services">The target service collection.</param>
        /// <param name="gettor">Callback to produce <see cref="ClientDefaultsOptions"/>.</param>
        /// <returns>The service collection.</returns>
        private static IServiceCollection AddA360ClientDefault(this IServiceCollection services, Func<IServiceProvider, ClientDefaultsOptions> gettor)
        {
            Check.IsNotNull(services, nameof(services));

            // Both public sign-in variants end here, so AddA360 runs for each and relies on TryAdd
            // to stay idempotent.
            return services.AddA360().AddOAuth2ClientWithDefaults<IA360Client, IA360ClientFactory>(gettor);
        }
    }
}
