using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Autodesk.Http.DevPortal
{
    public static class ClientServiceCollectionExtensions
    {
        /// <summary>
        /// Registers <typeparamref name="TClient"/> as built by <typeparamref name="TFactory"/> from the defaults
        /// the function returns (asked for when the client is first resolved).
        /// </summary>
        public static IServiceCollection AddOAuth2ClientWithDefaults<TClient, TFactory>(
            this IServiceCollection services,
            Func<IServiceProvider, ClientDefaultsOptions> getDefaultOptionsFunc)
            where TClient : class
            where TFactory : IOAuth2ClientFactory<TClient>
        {
            services.TryAddSingleton<TClient>(sp => sp.GetRequiredService<TFactory>().Create(getDefaultOptionsFunc(sp)));
            return services;
        }
    }
}
