using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.Common.Exceptions;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Autodesk.HttpClient.CommonWorkspace.Requests;
using CloudServices;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Autodesk.HttpClient.CommonWorkspace.Tests
{
    /// <summary>
    /// The CommonWorkspace client against the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class CommonWorkspaceClientTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly CommonWorkspaceClient _client;

        public CommonWorkspaceClientTests()
        {
            var services = new ServiceCollection();
            services.AddSingleton<ILogger>(NoOpLogger.Instance);
            services.Configure<CommonWorkspaceThreeLeggedServiceConfiguration>(o => o.DesktopAuthenticator = new Authenticator());
            services.AddHttpClient(CommonWorkspaceClient.ClientName, c => c.BaseAddress = new Uri(_server.BaseAddress, "cw/"));
            services.AddSingleton<CommonWorkspaceClient>();
            _client = services.BuildServiceProvider().GetRequiredService<CommonWorkspaceClient>();
        }

        public void Dispose() => _server.Dispose();

        private async Task SeedAsync(string route, string json)
        {
            using var http = new System.Net.Http.HttpClient();
            (await http.PostAsync(new Uri(_server.BaseAddress, "cw/" + route), new StringContent(json, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
        }

        [Fact]
        public async Task ListsHubsAndProjectsAcrossPages()
        {
            _server.MaxPageSize = 2;
            for (int i = 1; i <= 5; i++)
            {
                await SeedAsync("hubs", $"{{\"id\":\"hub-{i}\",\"hubName\":\"Hub {i}\",\"source\":\"bim\"}}");
            }

            for (int i = 1; i <= 3; i++)
            {
                await SeedAsync("projects", $"{{\"id\":\"project-{i}\",\"projectName\":\"Project {i}\",\"hubUrn\":\"hub-1\",\"source\":\"bim\"}}");
            }

            var hubs = await _client.GetHubsAsync(new GetHubsRequest());
            var projects = await _client.GetProjectsAsync(new GetProjectsRequest("hub-1"));

            Assert.Equal(Enumerable.Range(1, 5).Select(i => $"hub-{i}"), hubs.Hubs.Select(h => h.Id));
            Assert.Equal(Enumerable.Range(1, 3).Select(i => $"Project {i}"), projects.Projects.Select(p => p.ProjectName));
            Assert.All(projects.Projects, p => Assert.Equal("Hub 1", p.HubName));
            Assert.Equal(3, _server.Log.Count(l => l.StartsWith("GET /cw/hubs", StringComparison.Ordinal)));
        }

        [Fact]
        public async Task MissingProjectIsReportedAsNotFound()
        {
            var ex = await Assert.ThrowsAsync<AutodeskHttpResponseException>(() => _client.GetProjectAsync(new GetProjectRequest("project-none")));

            Assert.Equal(HttpStatusCode.NotFound, ex.StatusCode);
        }

        private sealed class Authenticator : IDesktopAuthenticator
        {
            public string GetAuthToken() => "user-token";

            public void InvalidateToken()
            {
            }
        }
    }
}
