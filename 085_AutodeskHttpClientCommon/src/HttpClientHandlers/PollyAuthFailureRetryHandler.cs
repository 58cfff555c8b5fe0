/*
 * Builds the Polly policy that reacts to 401 and 403 responses by retrying once after swapping in
 * a fresh bearer token.
 */
using System;
using System.Net;
using System.Net.Http;
using Polly;

namespace Autodesk.HttpClient.Common.HttpClientHandlers
{
    internal static class PollyAuthFailureRetryHandler
    {
        internal static IAsyncPolicy<HttpResponseMessage> AuthFailureRetryHandler(IServiceProvider provider, HttpRequestMessage request, TokenRefresher tokenRefresher)
        {
            var onError = Policy
                .HandleResult<HttpResponseMessage>(response => IsAuthenticationFailure(response));

            IAsyncPolicy<HttpResponseMessage> policy = onError.RetryAsync((response, retryCount) =>
            {
                var newToken = tokenRefresher(provider);
                request.Headers.Remove("Authorization");
                request.Headers.Add("Authorization", $"Bearer {newToken}");
            });

            return policy;
        }

        internal static bool IsAuthenticationFailure(HttpResponseMessage response)
        {
            return response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden;
        }
    }
}
