using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Autodesk.HttpClient.CommonWorkspace.Requests;
using CloudServices;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Autodesk.HttpClient.CommonWorkspace.Tests
{
    /// <summary>The client as the drives register it, through its interface, against the stand-in server.</summary>
    public sealed class CommonWorkspaceRegistrationTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();

        public void Dispose() => _server.Dispose();

        private sealed class Authenticator : IDesktopAuthenticator
        {
            public string GetAuthToken() => "user-token";

            public void InvalidateToken()
            {
            }
        }

        private sealed class RequestIds : Autodesk.HttpClient.Common.HttpClientHandlers.IRequestIdFallbackProvider
        {
            public string BuildFallbackRequestId() => "fallback-1";
        }

        [Fact]
        public async Task RegisteredClientListsHubsAtTheConfiguredAddress()
        {
            using (var http = new System.Net.Http.HttpClient())
            {
                (await http.PostAsync(new Uri(_server.BaseAddress, "cw/hubs"), new System.Net.Http.StringContent("{\"id\":\"hub-r\",\"hubName\":\"Hub R\",\"source\":\"bim\"}", Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
            }

            var services = new ServiceCollection();
            services.AddSingleton<ILogger>(NoOpLogger.Instance);
            services.AddSingleton<Autodesk.HttpClient.Common.HttpClientHandlers.IRequestIdFallbackProvider, RequestIds>();
            services.Configure<CommonWorkspaceThreeLeggedServiceConfiguration>(o =>
            {
                o.BasePath = new Uri(_server.BaseAddress, "cw/");
                o.DesktopAuthenticator = new Authenticator();
            });
            services.AddCommonWorkspaceThreeLegged(_ => "refreshed-token");
            var provider = services.BuildServiceProvider();

            var client = provider.GetRequiredService<ICommonWorkspaceClient>();
            var hubs = await client.GetHubsAsync(new GetHubsRequest(), CancellationToken.None);

            Assert.Same(provider.GetRequiredService<CommonWorkspaceClient>(), client);
            Assert.Equal("CWS", client.AnalyticsId);
            Assert.Equal(new[] { "hub-r" }, hubs.Hubs.Select(h => h.Id));
            Assert.Contains(_server.Log, l => l.StartsWith("GET /cw/hubs", StringComparison.Ordinal));
        }
    }
}
