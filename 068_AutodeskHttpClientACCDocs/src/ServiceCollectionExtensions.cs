/*
 * Registers the "ACCDocs" named HttpClient and a singleton AccDocsClient. The client's base
 * address and exception wrapper are read from the AccDocsThreeLeggedServiceConfiguration options
 * when the factory builds each client. Handlers are added in order, so the common handler sits
 * outermost, then request-exception wrapping, then three-legged retry handling with the given
 * token refresher.
 */
using System;
using System.Net.Http;
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.Common.HttpClientHandlers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Autodesk.HttpClient.ACCDocs;

public static class ServiceCollectionExtensions
{
        public static void AddAccDocsThreeLegged(this ServiceCollection serviceCollection,
        TokenRefresher tokenRefresher)
    {
        serviceCollection.AddHttpClient("ACCDocs")
            .ConfigureHttpClient(ConfigureACCDocsClient)
            .AddCommonMessageHandler("ACCDocs")
            .AddHttpMessageHandler(GetRequestExceptionHandler)
            .AddCommonThreeLeggedRetryHandling(tokenRefresher);

        // Registered as a singleton, so one AccDocsClient instance serves every consumer.
        serviceCollection.AddSingleton<AccDocsClient>();
    }

    private static void ConfigureACCDocsClient(IServiceProvider sp, System.Net.Http.HttpClient client)
    {
        var options = sp.GetRequiredService<IOptions<AccDocsThreeLeggedServiceConfiguration>>();
        // Sets the base address that relative request paths are resolved against.
        client.BaseAddress = options.Value.BasePath;
    }

    /// <summary>
    /// Builds a new handler on every call, because the client factory needs fresh DelegatingHandler
    /// instances each time it assembles a pipeline.
    /// </summary>
    private static DelegatingHandler GetRequestExceptionHandler(IServiceProvider sp)
        => new RequestExceptionMessageHandler(sp.GetRequiredService<IOptions<AccDocsThreeLeggedServiceConfiguration>>().Value.ExceptionWrapper);
}
