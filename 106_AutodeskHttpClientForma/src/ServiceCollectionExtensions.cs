using System;
using System.Net.Http;
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.Common.HttpClientHandlers;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Autodesk.HttpClient.Forma;

/// <summary>
/// Extensions of IServiceCollection that configure Forma Api's.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Configure the HttpClient for the Forma API.
    /// </summary>
    /// <param name="serviceCollection"></param>
    /// <param name="tokenRefresher"></param>
    public static void AddFormaThreeLegged(this ServiceCollection serviceCollection, TokenRefresher tokenRefresher)
    {
        // The client name is the key both for the handler registration and for factory lookups, so
        // the two strings here must stay equal to what FormaClient requests.
        serviceCollection.AddHttpClient("ACCDocs")
                         .ConfigureHttpClient(ConfigureFormaClient)
                         .AddCommonMessageHandler("ACCDocs")
                         .AddHttpMessageHandler(GetRequestExceptionHandler)
                         .AddCommonThreeLeggedRetryHandling(tokenRefresher);

        // The client's constructor binds its HttpClient parameter to the named client configured above.
        serviceCollection.AddSingleton(sp => ActivatorUtilities.CreateInstance<FormaClient>(sp, sp.GetRequiredService<IHttpClientFactory>().CreateClient(FormaClient.ClientName)));
    }

    /// <summary>
    /// Runs each time the factory builds a client, so the base address follows the current options
    /// value rather than one read at registration.
    /// </summary>
    private static void ConfigureFormaClient(IServiceProvider sp, System.Net.Http.HttpClient client)
    {
        var options = sp.GetRequiredService<IOptions<FormaThreeLeggedServiceConfiguration>>();
        client.BaseAddress = options.Value.BasePath;
    }

    /// <summary>
    /// Each built handler chain gets its own handler instance, so the wrapper is read from options
    /// when the client is created.
    /// </summary>
    private static DelegatingHandler GetRequestExceptionHandler(IServiceProvider sp)
    {
        var options = sp.GetRequiredService<IOptions<FormaThreeLeggedServiceConfiguration>>();
        return new RequestExceptionMessageHandler(options.Value.ExceptionWrapper);
    }
}
