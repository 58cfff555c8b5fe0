using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.ACCDocs.Requests;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using CloudServices;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Autodesk.HttpClient.ACCDocs.Tests
{
    /// <summary>
    /// The ACC Docs client against the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class AccDocsClientTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly AccDocsClient _client;

        public AccDocsClientTests()
        {
            var services = new ServiceCollection();
            services.AddSingleton<ILogger>(NoOpLogger.Instance);
            services.Configure<AccDocsThreeLeggedServiceConfiguration>(o =>
            {
                o.BasePath = new Uri(_server.BaseAddress, "acc/");
                o.DesktopAuthenticator = new Authenticator();
            });
            services.AddAccDocsThreeLegged(_ => "refreshed-token");
            _client = services.BuildServiceProvider().GetRequiredService<AccDocsClient>();
        }

        public void Dispose() => _server.Dispose();

        private async Task<string> SeedAsync(string route, object body)
        {
            using var http = new System.Net.Http.HttpClient();
            var response = await http.PostAsync(new Uri(_server.BaseAddress, "acc/projects/p1/" + route), new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
            return (string)JObject.Parse(await response.Content.ReadAsStringAsync())["urn"];
        }

        [Fact]
        public async Task MovesAndRenamesADocument()
        {
            var from = await SeedAsync("folders", new { name = "From" });
            var to = await SeedAsync("folders", new { name = "To" });
            var doc = await SeedAsync("documents", new { name = "a.dwg", parentFolderUrn = from });

            var moved = await _client.MoveDocumentsAsync(new MoveDocumentRequest("p1", to, new Document(doc, "a.dwg", new DocumentAttribute[0])));
            var renamed = await _client.RenameDocumentWithAttributesAsync(new RenameDocumentWithAttributesRequest("p1", doc + "?version=2", "b.dwg", null, new[] { new DocumentAttribute(7, "A1") }));
            var attributes = await _client.BatchGetDocumentsAsync(new BatchGetDocumentsRequest("p1", new[] { doc }));

            Assert.Equal(to, moved.Results.Single().ParentFolderUrn);
            Assert.Equal("b.dwg", renamed.Name);
            Assert.Equal("A1", attributes.Results.Single().IncludedVersion.CustomAttributes.Single(a => a.Id == 7).Value);
        }

        [Fact]
        public async Task FolderBatchReportsMissingFolders()
        {
            var folder = await SeedAsync("folders", new { name = "Plans" });

            var response = await _client.GetFoldersByUrnsAsync<JObject>(new GetFoldersRequest("p1", new[] { folder, "urn:missing" }));

            Assert.Equal("Plans", (string)response.results.Single()["name"]);
            Assert.Equal("urn:missing", response.errors.Single().urn);
        }

        [Fact]
        public async Task ListsFolderAttributeDefinitionsAcrossPages()
        {
            var folder = await SeedAsync("folders", new { name = "Specs" });
            _server.MaxPageSize = 2;
            for (int i = 1; i <= 3; i++)
            {
                await SeedAsync($"folders/{folder}/custom-attribute-definitions", new { name = $"Attr{i}", type = "string", constraints = new[] { new { type = "length", maxLength = 10 * i } } });
            }

            var definitions = (await _client.GetFolderAttributesAsync("p1", folder)).ToList();
            var constraints = await _client.GetFolderAttributeConstraintsAsync("p1", definitions.Select(d => d.Id));

            Assert.Equal(new[] { "Attr1", "Attr2", "Attr3" }, definitions.Select(d => d.Name));
            Assert.Equal(new int?[] { 10, 20, 30 }, constraints.OrderBy(c => c.AttributeId).Select(c => c.Constraints.Single().MaxLength));
        }

        [Fact]
        public async Task ProcessingAnAlreadyProcessedDocumentIsNotAnError()
        {
            var folder = await SeedAsync("folders", new { name = "Models" });
            var doc = await SeedAsync("documents", new { name = "m.rvt", parentFolderUrn = folder });

            var first = await _client.ProcessFileViewablesAsync(new ProcessViewableRequest("p1", new[] { doc + "?version=1" }));
            var second = await _client.ProcessFileViewablesAsync(new ProcessViewableRequest("p1", new[] { doc + "?version=1" }));

            Assert.True(first);
            Assert.False(second);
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
