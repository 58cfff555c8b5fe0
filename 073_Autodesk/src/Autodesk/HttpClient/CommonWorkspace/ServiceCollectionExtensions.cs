using System;
using System.Net;
using System.Net.Http;
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.Common.HttpClientHandlers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Autodesk.HttpClient.CommonWorkspace
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the common workspace client for calls on behalf of the signed-in user, with the same
        /// handler order as the other cloud clients: request-id fallback outermost, then the common handler,
        /// then exception wrapping, then retry and token refresh closest to the network. The address comes
        /// from <see cref="CommonWorkspaceThreeLeggedServiceConfiguration.BasePath"/>.
        /// </summary>
        public static void AddCommonWorkspaceThreeLegged(this ServiceCollection serviceCollection, TokenRefresher tokenRefresher)
        {
            serviceCollection.AddHttpClient(CommonWorkspaceClient.ClientName)
                .ConfigureHttpClient((sp, client) => client.BaseAddress = sp.GetRequiredService<IOptions<CommonWorkspaceThreeLeggedServiceConfiguration>>().Value.BasePath)
                .ConfigurePrimaryHttpMessageHandler(() => new HttpClientHandler { AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip })
                .AddHttpMessageHandler(sp => ActivatorUtilities.CreateInstance<RequestIdFallbackHandler>(sp))
                .AddCommonMessageHandler(CommonWorkspaceClient.ClientName)
                .AddHttpMessageHandler(sp => new RequestExceptionMessageHandler(sp.GetRequiredService<IOptions<CommonWorkspaceThreeLeggedServiceConfiguration>>().Value.ExceptionWrapper))
                .AddCommonThreeLeggedRetryHandling(tokenRefresher);

            serviceCollection.AddSingleton<CommonWorkspaceClient>();
            serviceCollection.AddSingleton<ICommonWorkspaceClient>(sp => sp.GetRequiredService<CommonWorkspaceClient>());
        }
    }
}
