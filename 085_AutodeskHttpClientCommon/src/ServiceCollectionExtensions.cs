/*
 * Registers one shared HttpClientFactory as the contract IHttpClientFactory; resolving it also
 * needs the framework IHttpClientFactory to be registered.
 */
using Autodesk.HttpClient.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace Autodesk.HttpClient.Common
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddHttpClientCommon(this IServiceCollection services)
        {
            services.AddSingleton<IHttpClientFactory, HttpClientFactory>();

            return services;
        }

    }
}
