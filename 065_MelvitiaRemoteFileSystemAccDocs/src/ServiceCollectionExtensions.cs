using Autodesk.HttpClient.ACCDocs;
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.Common.HttpClientHandlers;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;

using Melvitia.RemoteFileSystem.AccDocs.Server;
using Melvitia.RemoteFileSystem.AccDocs.Utilities;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Common.Utilities;
using Melvitia.RemoteFileSystem.Contracts;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

using Polly;
using System.Net;
using System.Net.Http;

namespace Melvitia.RemoteFileSystem.AccDocs
{
    /// <summary>
    /// Extension methods for <see cref="ServiceCollection"/> to simplify registering services needed by the AccDocs remote file system.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Register services and types necessary to create our implementation of the IRemoteFileSystem interface.
        /// </summary>
        /// <remarks>
        /// This method handles registering HttpClients for allowing the IRemoteFileSystem implementation to make HTTP calls to
        /// the AccDocs web service. It also handles configuring the IAccDocsFactory interface.
        ///
        /// WARNING: If you add any additional services that you need as dependencies to register them here.
        /// </remarks>
        /// <param name="serviceCollection">Service collection to add the services to.</param>
        public static void AddAccDocsRemoteFileSystem(this ServiceCollection serviceCollection)
        {
            #region dependency registrations

            serviceCollection.AddSingleton<Melvitia.RemoteFileSystem.AccDocs.FileSync.ISyncClientFactory, Melvitia.RemoteFileSystem.AccDocs.FileSync.SyncClientFactory>();
            serviceCollection.AddSingleton<Melvitia.RemoteFileSystem.AccDocs.FileSync.ISyncUpdateFactory, Melvitia.RemoteFileSystem.AccDocs.FileSync.SyncUpdateFactory>();
            serviceCollection.AddSingleton<Melvitia.RemoteFileSystem.AccDocs.FileSync.IRemoteObjectFactory, Melvitia.RemoteFileSystem.AccDocs.FileSync.RemoteObjectFactory>();
            serviceCollection.AddSingleton<Melvitia.RemoteFileSystem.AccDocs.Server.IScopesHelper, Melvitia.RemoteFileSystem.AccDocs.Server.ScopesHelper>();
            serviceCollection.AddSingleton<IRemoteFileSystem, RemoteFileSystem>();
            serviceCollection.AddSingleton<IAccDocsFactory, AccDocsRemoteFileSystemFactory>();
            serviceCollection.AddSingleton<IForgeDmClientExtended, Melvitia.RemoteFileSystem.AccDocs.Server.ForgeDmClientExtended>();
            serviceCollection.AddSingleton<IForgeDmClientExtendedSettings, Melvitia.RemoteFileSystem.AccDocs.Server.ForgeDmClientExtendedSettings>();
            serviceCollection.AddSingleton<INamingStandardSettings, Melvitia.RemoteFileSystem.AccDocs.Utilities.NamingStandardSettings>();
            serviceCollection.AddSingleton<IConfigureOptions<AccDocsThreeLeggedServiceConfiguration>, AccDocsConfigurationOptions>();
            //uses the options pattern that is similar in design to the ASP.NET Core MVC pattern for configuring service options.
            serviceCollection.AddAccDocsThreeLegged(AutodeskDesktopAuthenticator.RefreshToken);
            // The Polly handlers are transient so that every HttpClient pipeline gets its own
            // instance.
            serviceCollection.AddTransient<PollyHttpRetryPolicyHandler>();
            serviceCollection.AddTransient<PollyRetryAfterPolicyHandler>();

            // This will set up the HttpClient for the FileSync and SeedClientAPIHelper
            // We use this instead of the standard HttpClient because it properly adheres to
            // the FileSync API's retry policy requirements and allows for the addition of a
            // per-client retry delegate handler.
            serviceCollection.AddHttpClient("SyncClient")
                .AddHttpMessageHandler(serviceProvider =>
                {
                    // This handler is added first, so it is the outermost and sees failures only
                    // after the retry handlers have given up.
                    var expectedExceptionDisplayFormatter = serviceProvider.GetRequiredService<IExpectedExceptionDisplayFormatter>();
                    return new Melvitia.RemoteFileSystem.AccDocs.Server.HttpExceptionMessageHandler("SyncApi", expectedExceptionDisplayFormatter);
                })
                .AddHttpMessageHandler<PollyRetryAfterPolicyHandler>()
                .AddHttpMessageHandler<PollyHttpRetryPolicyHandler>()
                .AddPolicyHandler(AuthFailureRetryHandler);

            // Called last, after all AccDocs-specific registrations have been made.
            serviceCollection.AddHttpClientCommon();

            #endregion dependency registrations
        }

        /// <summary>
        /// If the response code is 401 or 403, we'll assume an authentication issue (missing or expired) and retry
        /// the call after requesting a fresh service token. Allows for requests to transparently recover from token
        /// expiration that might occur during long-running requests.
        /// </summary>
        /// <param name="provider"><see cref="IServiceProvider"/> that allows us to resolve our authentication object.</param>
        /// <param name="request">The HTTP request that we are sending via our HTTP client instance.</param>
        /// <returns>Polly async retry policy object that determines when and how to retry HTTP requests</returns>
        private static IAsyncPolicy<HttpResponseMessage> AuthFailureRetryHandler(IServiceProvider provider, HttpRequestMessage request)
        {
            // Only 401 and 403 lead to a token refresh. Other failing statuses pass through this
            // policy unchanged.
            bool ShouldRetry(HttpResponseMessage response) =>
               response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden;

            // Runs before each retry. RetryAsync with no count retries once, so a second 401 or
            // 403 is returned to the caller.
            void DelayProvider(DelegateResult<HttpResponseMessage> response, int retryCount)
            {
                provider.GetRequiredService<Autodesk.Common.Logging.ILogger>()
                    .Log(
                        Autodesk.Common.Logging.LogType.Warning,
                        "Call to {uri} returned retryable status code {statusCode}; retrying with refreshed token (attempt #{retryCount})",
                        new object[] { response.Result.RequestMessage.RequestUri, response.Result.StatusCode, retryCount });

                var authenticationProvider = provider.GetRequiredService<IAuthenticator>();

                // Change isAutomaticRefresh parameter to false if we can ensure that
                // this error indicates need to login using IDE to set a new auth token lease.
                authenticationProvider.RefreshOAuth2Token(true);

                var token = authenticationProvider.GetOAuth2AccessToken();

                // The old header is removed first because Headers.Add would otherwise add a second
                // Authorization value.
                request.Headers.Remove(ForgeConstants.AuthorizationHeader);
                request.Headers.Add(ForgeConstants.AuthorizationHeader, $"Bearer {token}");
            }

            // The policy factory receives the request being sent, so the header is rewritten on
            // that same request object before it is resent.
            return Policy.HandleResult<HttpResponseMessage>(ShouldRetry).RetryAsync(DelayProvider);
        }
    }
}
