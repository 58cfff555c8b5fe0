using Autodesk.HttpClient.Common.HttpClientHandlers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;

namespace Autodesk.HttpClient.Common
{
    public static class HttpClientBuilderExtensions
    {
        /// <summary>
        /// Adds the common three legged retry handling, which includes properly handling retry after errors and automatically
        /// refreshing the access token after an unauthorized response from the server.
        /// </summary>
        /// <param name="builder">The builder.</param>
        public static IHttpClientBuilder AddCommonThreeLeggedRetryHandling(this IHttpClientBuilder builder, TokenRefresher tokenRefresher)
        {
            // Handlers added first sit outermost. The Retry-After handling wraps the transient
            // retry, which wraps the auth retry closest to the server.
            return builder
                .AddHttpMessageHandler(_ => new PollyRetryAfterPolicyHandler())
                .AddHttpMessageHandler(_ => new PollyHttpRetryPolicyHandler())
                .AddPolicyHandler((sp, request) =>
                {
                    // The policy is created per request, because it rewrites that request's
                    // Authorization header.
                    return PollyAuthFailureRetryHandler.AuthFailureRetryHandler(sp, request, tokenRefresher);
                });
        }

        public static IHttpClientBuilder AddCommonMessageHandler(this IHttpClientBuilder builder, string serviceName)
        {
            // serviceName is passed explicitly; the other constructor arguments, such as the
            // logger, come from the container.
            return builder.AddHttpMessageHandler(sp => ActivatorUtilities.CreateInstance<CommonMessageHandler>(sp, serviceName));
        }
    }
}
