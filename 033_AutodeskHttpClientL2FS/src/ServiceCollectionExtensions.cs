/*
 * Registers a named "L2FS" HttpClient whose base address comes from
 * L2FSThreeLeggedServiceConfiguration. It has a decompressing primary handler and a chain of
 * delegating handlers. L2FSClient, its interface and the factory are registered as singletons.
 */
using System;
using System.Net;
using System.Net.Http;
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.Common.HttpClientHandlers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Autodesk.HttpClient.L2FS
{
    public static class ServiceCollectionExtensions
    {
        public static void AddL2FSThreeLegged(
            this ServiceCollection serviceCollection, TokenRefresher tokenRefresher)
        {
            // The handlers are added in this order: request-id fallback first, then the common
            // handler, then the exception handler, then retry handling. With IHttpClientFactory, a
            // handler added earlier wraps those added later.
            serviceCollection.AddHttpClient("L2FS")
                .ConfigureHttpClient(ConfigureL2FSClient)
                .ConfigurePrimaryHttpMessageHandler(ConfigurePrimaryMessageHandler)
                .AddHttpMessageHandler(GetRequestIdFallbackHandler)
                .AddCommonMessageHandler("L2FS")
                .AddHttpMessageHandler(GetRequestExceptionHandler)
                .AddCommonThreeLeggedRetryHandling(tokenRefresher);

            serviceCollection.AddSingleton<L2FSClient>();
            // IL2FSClient resolves to the same L2FSClient singleton instead of creating a second
            // instance.
            serviceCollection.AddSingleton<IL2FSClient>(sp => sp.GetRequiredService<L2FSClient>());
            serviceCollection.AddSingleton<IHttpClientL2FSFactory, HttpClientL2FSFactory>();
        }

        private static void ConfigureL2FSClient(IServiceProvider sp, System.Net.Http.HttpClient client)
        {
            IOptions<L2FSThreeLeggedServiceConfiguration> configuration =
                sp.GetRequiredService<IOptions<L2FSThreeLeggedServiceConfiguration>>();
            // This runs each time the named client is created, reading BasePath from the
            // registered options.
            client.BaseAddress = configuration.Value.BasePath;
        }

        private static HttpMessageHandler ConfigurePrimaryMessageHandler()
        {
            HttpClientHandler httpHandler = new HttpClientHandler();
            // Decompression is set only when the handler reports support, so other platforms keep
            // the default.
            if (httpHandler.SupportsAutomaticDecompression)
            {
                httpHandler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
            }

            return httpHandler;
        }

        private static DelegatingHandler GetRequestExceptionHandler(IServiceProvider sp)
            => new RequestExceptionMessageHandler(sp.GetRequiredService<IOptions<L2FSThreeLeggedServiceConfiguration>>()
                .Value.ExceptionWrapper);

        private static DelegatingHandler GetRequestIdFallbackHandler(IServiceProvider sp)
            => ActivatorUtilities.CreateInstance<RequestIdFallbackHandler>(sp);
    }
}
