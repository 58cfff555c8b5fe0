/*
 * Registers a Model Derivative client with a dependency injection container for the US, EMEA and
 * APAC regions, each in three ways. The custom-built methods register a singleton delegate that
 * reads the region's bare options and asks the region's client factory for a bare client. The
 * two-legged and three-legged methods instead hand a delegate that produces ClientDefaultsOptions
 * to the shared OAuth2 client registration, typed by the region's client and factory interfaces.
 * Every path also calls AddModelDerivativeShared, and each public method checks its settings
 * inside its delegate, not when it registers.
 */
using Autodesk.Extensions;
using Autodesk.Forge.Model.Derivative.Client;
using Autodesk.Http.DevPortal;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using System;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// A static class containing multiple extension methods for
    /// registering a <see cref="IModelDerivativeClient"/> with the
    /// application's <see cref="IServiceCollection"/>.
    /// </summary>
    public static partial class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds the ModelDerivative Client to the <see cref="IServiceCollection"/> 
        /// as a singleton built from the configured bare options, US specific version.
        /// </summary>
        /// <param name="services">List of services.</param>
        public static IServiceCollection AddModelDerivativeClientCustomBuiltUS(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            // The custom-built client goes through AddModelDerivativeClient, so TryAddSingleton
            // registers it as IModelDerivativeClient, not under the US interface; this delegate
            // runs when the container first resolves that service, not during this call.
            return AddModelDerivativeClientUS(services, sp =>
            {
                // Settings come from the US-specific bare options type, so values configured for
                // another region's type are not seen here; because they are read only when the
                // delegate runs, configuration added after this call but before resolution still
                // applies.
                var userSettings = sp.GetRequiredService<IOptions<ModelDerivativeBareOptionsUS>>().Value;

                // Both values are checked because Builder is nullable in
                // ModelDerivativeBareOptions, while CreateBare is given both the REST options and
                // the builder.
                Check.IsNotNull(userSettings.RestClientOptions, nameof(userSettings.RestClientOptions));
                Check.IsNotNull(userSettings.Builder, nameof(userSettings.Builder));

                // The factory is itself resolved from the container, so
                // IModelDerivativeClientFactoryUS must be registered by the time the client is
                // first resolved, or GetRequiredService throws.
                return sp.GetRequiredService<IModelDerivativeClientFactoryUS>().CreateBare(userSettings.RestClientOptions, userSettings.Builder);
            });
        }

        /// <summary>
        /// Adds the ModelDerivative Client to the <see cref="IServiceCollection"/> 
        /// as a singleton built from the configured bare options, EMEA specific version.
        /// </summary>
        /// <param name="services">List of services.</param>
        public static IServiceCollection AddModelDerivativeClientCustomBuiltEMEA(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            // Same flow as the US version, using the EMEA bare options, factory and client types.
            return AddModelDerivativeClientEMEA(services, sp =>
            {
                var userSettings = sp.GetRequiredService<IOptions<ModelDerivativeBareOptionsEMEA>>().Value;

                Check.IsNotNull(userSettings.RestClientOptions, nameof(userSettings.RestClientOptions));
                Check.IsNotNull(userSettings.Builder, nameof(userSettings.Builder));

                return sp.GetRequiredService<IModelDerivativeClientFactoryEMEA>().CreateBare(userSettings.RestClientOptions, userSettings.Builder);
            });
        }

        /// <summary>
        /// Adds the ModelDerivative Client to the <see cref="IServiceCollection"/> 
        /// as a singleton built from the configured bare options, APAC specific version.
        /// </summary>
        /// <param name="services">List of services.</param>
        public static IServiceCollection AddModelDerivativeClientCustomBuiltApac(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            // Same flow as the US version, using the APAC bare options, factory and client types.
            return AddModelDerivativeClientApac(services, sp =>
            {
                var userSettings = sp.GetRequiredService<IOptions<ModelDerivativeBareOptionsApac>>().Value;

                Check.IsNotNull(userSettings.RestClientOptions, nameof(userSettings.RestClientOptions));
                Check.IsNotNull(userSettings.Builder, nameof(userSettings.Builder));

                return sp.GetRequiredService<IModelDerivativeClientFactoryApac>().CreateBare(userSettings.RestClientOptions, userSettings.Builder);
            });
        }

        /// <summary>
        /// Adds the ModelDerivativeApi Client to the <see cref="IServiceCollection"/> 
        /// using the two-legged options, US specific version.
        /// </summary>
        /// <param name="services">List of services.</param>
        public static IServiceCollection AddModelDerivativeClientTwoLeggedUS(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            // The delegate returns the ClientDefaultsOptions that GetDefaultOptions builds from
            // the two-legged settings; AddOAuth2ClientWithDefaults, not this method, decides when
            // it runs. The result of AddModelDerivativeUS is discarded and the collection passed
            // in is returned.
            AddModelDerivativeUS(services, sp =>
            {
                var userSettings = sp.GetRequiredService<IOptions<ModelDerivativeTwoLeggedOptionsUS>>().Value;

                Check.IsNotNull(userSettings.RestClientOptions, nameof(userSettings.RestClientOptions));
                // Two-legged settings need OAuth2Options as well as RestClientOptions, and both
                // are checked before GetDefaultOptions is called.
                Check.IsNotNull(userSettings.OAuth2Options, nameof(userSettings.OAuth2Options));

                return userSettings.GetDefaultOptions();
            });

            return services;
        }

        /// <summary>
        /// Adds the ModelDerivativeApi Client to the <see cref="IServiceCollection"/> 
        /// using the two-legged options, EMEA specific version.
        /// </summary>
        /// <param name="services">List of services.</param>
        public static IServiceCollection AddModelDerivativeClientTwoLeggedEMEA(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            // Mirrors the US two-legged registration with the EMEA options type and the EMEA
            // client and factory interfaces.
            AddModelDerivativeEMEA(services, sp =>
            {
                var userSettings = sp.GetRequiredService<IOptions<ModelDerivativeTwoLeggedOptionsEMEA>>().Value;

                Check.IsNotNull(userSettings.RestClientOptions, nameof(userSettings.RestClientOptions));
                Check.IsNotNull(userSettings.OAuth2Options, nameof(userSettings.OAuth2Options));

                return userSettings.GetDefaultOptions();
            });

            return services;
        }

        /// <summary>
        /// Adds the ModelDerivativeApi Client to the <see cref="IServiceCollection"/> 
        /// using the two-legged options, APAC specific version.
        /// </summary>
        /// <param name="services">List of services.</param>
        public static IServiceCollection AddModelDerivativeClientTwoLeggedApac(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            // Mirrors the US two-legged registration with the APAC options type and the APAC
            // client and factory interfaces.
            AddModelDerivativeApac(services, sp =>
            {
                var userSettings = sp.GetRequiredService<IOptions<ModelDerivativeTwoLeggedOptionsApac>>().Value;

                Check.IsNotNull(userSettings.RestClientOptions, nameof(userSettings.RestClientOptions));
                Check.IsNotNull(userSettings.OAuth2Options, nameof(userSettings.OAuth2Options));

                return userSettings.GetDefaultOptions();
            });

            return services;
        }

        /// <summary>
        /// Adds the ModelDerivativeApi Client to the <see cref="IServiceCollection"/> 
        /// with a desktop request signer, US specific version.
        /// </summary>
        /// <param name="services">List of services.</param>
        public static IServiceCollection AddModelDerivativeClientThreeLeggedUS(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            // Three-legged registration takes the same OAuth2 path as two-legged but reads its own
            // options type, so each region's two-legged and three-legged settings are configured
            // independently.
            AddModelDerivativeUS(services, sp =>
            {
                var userSettings = sp.GetRequiredService<IOptions<ModelDerivativeThreeLeggedOptionsUS>>().Value;

                Check.IsNotNull(userSettings.RestClientOptions, nameof(userSettings.RestClientOptions));
                // The token provider and the invalidation callback are both required because the
                // DesktopRequestSigner below is built from the pair.
                Check.IsNotNull(userSettings.DesktopTokenProvider, nameof(userSettings.DesktopTokenProvider));
                Check.IsNotNull(userSettings.DesktopTokenInvalidate, nameof(userSettings.DesktopTokenInvalidate));

                // The signer is written into the RestClientOptions held by the settings object, so
                // it has to be attached before GetDefaultOptions is called; each run of this
                // delegate attaches a new signer instance.
                userSettings.RestClientOptions.Authorization.CustomSigner = new Autodesk.Http.OAuth.Implementation.DesktopRequestSigner(userSettings.DesktopTokenProvider, userSettings.DesktopTokenInvalidate);

                return userSettings.GetDefaultOptions();
            });

            return services;
        }

        /// <summary>
        /// Adds the ModelDerivativeApi Client to the <see cref="IServiceCollection"/> 
        /// with a desktop request signer, EMEA specific version.
        /// </summary>
        /// <param name="services">List of services.</param>
        public static IServiceCollection AddModelDerivativeClientThreeLeggedEMEA(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            // Same as the US three-legged registration, using the EMEA options, client and factory
            // types.
            AddModelDerivativeEMEA(services, sp =>
            {
                var userSettings = sp.GetRequiredService<IOptions<ModelDerivativeThreeLeggedOptionsEMEA>>().Value;

                Check.IsNotNull(userSettings.RestClientOptions, nameof(userSettings.RestClientOptions));
                Check.IsNotNull(userSettings.DesktopTokenProvider, nameof(userSettings.DesktopTokenProvider));
                Check.IsNotNull(userSettings.DesktopTokenInvalidate, nameof(userSettings.DesktopTokenInvalidate));

                userSettings.RestClientOptions.Authorization.CustomSigner = new Autodesk.Http.OAuth.Implementation.DesktopRequestSigner(userSettings.DesktopTokenProvider, userSettings.DesktopTokenInvalidate);

                return userSettings.GetDefaultOptions();
            });

            return services;
        }

        /// <summary>
        /// Adds the ModelDerivativeApi Client to the <see cref="IServiceCollection"/> 
        /// with a desktop request signer, APAC specific version.
        /// </summary>
        /// <param name="services">List of services.</param>
        public static IServiceCollection AddModelDerivativeClientThreeLeggedApac(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            // Same as the US three-legged registration, using the APAC options, client and factory
            // types.
            AddModelDerivativeApac(services, sp =>
            {
                var userSettings = sp.GetRequiredService<IOptions<ModelDerivativeThreeLeggedOptionsApac>>().Value;

                Check.IsNotNull(userSettings.RestClientOptions, nameof(userSettings.RestClientOptions));
                Check.IsNotNull(userSettings.DesktopTokenProvider, nameof(userSettings.DesktopTokenProvider));
                Check.IsNotNull(userSettings.DesktopTokenInvalidate, nameof(userSettings.DesktopTokenInvalidate));

                userSettings.RestClientOptions.Authorization.CustomSigner = new Autodesk.Http.OAuth.Implementation.DesktopRequestSigner(userSettings.DesktopTokenProvider, userSettings.DesktopTokenInvalidate);

                return userSettings.GetDefaultOptions();
            });

            return services;
        }

        #region Private US Methods

        /// <summary>
        /// Shared by the US two-legged and three-legged methods: AddModelDerivativeShared runs
        /// first, as the argument, and AddOAuth2ClientWithDefaults then registers with the US
        /// client and factory interfaces as type arguments.
        /// </summary>
        private static IServiceCollection AddModelDerivativeUS(this IServiceCollection services, Func<IServiceProvider, ClientDefaultsOptions> gettor)
        {
            Check.IsNotNull(services, nameof(services));

            return ClientServiceCollectionExtensions.AddOAuth2ClientWithDefaults<IModelDerivativeClientUS,
                IModelDerivativeClientFactoryUS>(AddModelDerivativeShared(services), gettor);
        }

        /// <summary>
        /// EMEA counterpart of AddModelDerivativeUS.
        /// </summary>
        private static IServiceCollection AddModelDerivativeEMEA(this IServiceCollection services, Func<IServiceProvider, ClientDefaultsOptions> gettor)
        {
            Check.IsNotNull(services, nameof(services));

            return ClientServiceCollectionExtensions.AddOAuth2ClientWithDefaults<IModelDerivativeClientEMEA,
                IModelDerivativeClientFactoryEMEA>(AddModelDerivativeShared(services), gettor);
        }

        /// <summary>
        /// APAC counterpart of AddModelDerivativeUS.
        /// </summary>
        private static IServiceCollection AddModelDerivativeApac(this IServiceCollection services, Func<IServiceProvider, ClientDefaultsOptions> gettor)
        {
            Check.IsNotNull(services, nameof(services));

            return ClientServiceCollectionExtensions.AddOAuth2ClientWithDefaults<IModelDerivativeClientApac,
                IModelDerivativeClientFactoryApac>(AddModelDerivativeShared(services), gettor);
        }

        /// <summary>
        /// These regional overloads only accept a region-typed delegate and forward it to
        /// AddModelDerivativeClient, which treats it as returning IModelDerivativeClient, so the
        /// service type registered is the common interface rather than the regional one.
        /// </summary>
        private static IServiceCollection AddModelDerivativeClientUS(this IServiceCollection services,
            Func<IServiceProvider, IModelDerivativeClientUS> gettor)
        {
            return services.AddModelDerivativeClient(gettor);
        }

        private static IServiceCollection AddModelDerivativeClientEMEA(this IServiceCollection services,
            Func<IServiceProvider, IModelDerivativeClientEMEA> gettor)
        {
            return services.AddModelDerivativeClient(gettor);
        }

        private static IServiceCollection AddModelDerivativeClientApac(this IServiceCollection services,
            Func<IServiceProvider, IModelDerivativeClientApac> gettor)
        {
            return services.AddModelDerivativeClient(gettor);
        }

        /// <summary>
        /// TryAddSingleton leaves an existing IModelDerivativeClient registration untouched, so if
        /// several custom-built methods are called, only the first one's delegate is used and the
        /// later calls only repeat the shared registration.
        /// </summary>
        private static IServiceCollection AddModelDerivativeClient(this IServiceCollection services, Func<IServiceProvider, IModelDerivativeClient> gettor)
        {
            Check.IsNotNull(services, nameof(services));

            services.TryAddSingleton(gettor);

            // The shared registration runs whether or not TryAddSingleton added anything.
            return services.AddModelDerivativeShared();
        }

        /// <summary>
        /// Single point that both registration paths pass through; it forwards to
        /// AddModelDerivative and returns what that call returns.
        /// </summary>
        private static IServiceCollection AddModelDerivativeShared(this IServiceCollection services)
        {
            Check.IsNotNull(services, nameof(services));

            return services.AddModelDerivative();
        }

        #endregion
    }
}
