using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.Common.Exceptions;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Autodesk.HttpClient.Forma.Requests;
using CloudServices;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Autodesk.HttpClient.Forma.Tests
{
    /// <summary>
    /// The Forma client against the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class FormaClientTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly FormaClient _client;

        public FormaClientTests()
        {
            var services = new ServiceCollection();
            services.AddSingleton<ILogger>(NoOpLogger.Instance);
            // The client reads the options named after it, the handlers the default ones.
            services.ConfigureAll<FormaThreeLeggedServiceConfiguration>(o =>
            {
                o.BasePath = new Uri(_server.BaseAddress, "forma/");
                o.DesktopAuthenticator = new Authenticator();
            });
            services.AddFormaThreeLegged(_ => "refreshed-token");
            _client = services.BuildServiceProvider().GetRequiredService<FormaClient>();
        }

        public void Dispose() => _server.Dispose();

        private async Task<JObject> SeedAsync(string route, object body)
        {
            using var http = new System.Net.Http.HttpClient();
            var response = await http.PostAsync(new Uri(_server.BaseAddress, "forma/projects/p1/" + route), new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task FolderBatchReportsMissingFolders()
        {
            var folder = (string)(await SeedAsync("folders", new { name = "Plans" }))["urn"];

            var response = await _client.GetFoldersByUrnsAsync<JObject>(new GetFoldersRequest("p1", new[] { folder, "urn:missing" }));

            Assert.Equal("Plans", (string)response.results.Single()["name"]);
            Assert.Equal("urn:missing", response.errors.Single().urn);
        }

        [Fact]
        public async Task MovesAndRenamesADocument()
        {
            var from = (string)(await SeedAsync("folders", new { name = "From" }))["urn"];
            var to = (string)(await SeedAsync("folders", new { name = "To" }))["urn"];
            var doc = (string)(await SeedAsync("documents", new { name = "a.dwg", parentFolderUrn = from }))["urn"];

            var moved = await _client.MoveDocumentsAsync(new MoveDocumentRequest("p1", to, new Document(doc, "a.dwg", new DocumentAttribute[0])));
            var renamed = await _client.RenameDocumentWithAttributesAsync(new RenameDocumentWithAttributesRequest("p1", doc + "?version=2", "b.dwg", null, new[] { new DocumentAttribute(7, "A1") }));
            var attributes = await _client.BatchGetDocumentsAsync(new BatchGetDocumentsRequest("p1", new[] { doc }));

            Assert.Equal(to, moved.Results.Single().ParentFolderUrn);
            Assert.Equal("b.dwg", renamed.Name);
            Assert.Equal("A1", attributes.Results.Single().IncludedVersion.CustomAttributes.Single(a => a.Id == 7).Value);
        }

        [Fact]
        public async Task ProcessingAnAlreadyProcessedDocumentIsNotAnError()
        {
            var folder = (string)(await SeedAsync("folders", new { name = "Models" }))["urn"];
            var doc = (string)(await SeedAsync("documents", new { name = "m.rvt", parentFolderUrn = folder }))["urn"];

            var first = await _client.ProcessFileViewablesAsync(new ProcessViewableRequest("p1", new[] { doc + "?version=1" }));
            var second = await _client.ProcessFileViewablesAsync(new ProcessViewableRequest("p1", new[] { doc + "?version=1" }));

            Assert.True(first);
            Assert.False(second);
        }

        [Fact]
        public async Task ReadsNamingStandards()
        {
            var v1 = (string)(await SeedAsync("naming-standards", new { projectId = "p1", name = "Sheets", schema = new { delimiter = "-" } }))["id"];
            await SeedAsync("naming-standards", new { projectId = "p1", name = "Models" });
            var v2 = (string)(await SeedAsync("cde-naming-standards", new { projectId = "p1", name = "CDE", createdBy = "u1", createdOn = "2026-01-02", schema = new { delimiter = "_", fields = new[] { new { attributeId = 4 } } } }))["id"];

            var one = await _client.GetNamingStandardRuleAsync(new GetNamingStandardRuleRequest("p1", v1));
            var all = await _client.GetProjectNamingStandardsAsync(new GetProjectNamingStandardsRequest("p1", 1, 1));
            var cde = await _client.GetNamingStandardV2Async(new GetNamingStandardRuleRequest("p1", v2), CancellationToken.None);

            Assert.Equal("Sheets", one.Name);
            Assert.Equal("Models", all.Single().Name);
            Assert.Equal(("_", 4, "2026-01-02"), (cde.Schema.Delimiter, cde.Schema.Fields.Single().AttributeId, cde.CreatedAt));
        }

        [Fact]
        public async Task ReadsFolderAttributeDefinitionsAcrossPagesWithConstraints()
        {
            var folder = (string)(await SeedAsync("folders", new { name = "Specs" }))["urn"];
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
        public async Task BatchOfAttributesReportsMissingIds()
        {
            var folder = (string)(await SeedAsync("folders", new { name = "Specs" }))["urn"];
            var id = (int)(await SeedAsync($"folders/{folder}/custom-attribute-definitions", new { name = "Discipline", type = "string" }))["id"];

            var response = await _client.BatchGetAttributesAsync("p1", new[] { id, 999 });

            Assert.Equal("Discipline", response.Results.Single().Name);
            Assert.Equal(new[] { 999 }, response.Errors.Single().Items);
        }

        [Fact]
        public async Task SearchesListItemsOfAnAttribute()
        {
            var folder = (string)(await SeedAsync("folders", new { name = "Specs" }))["urn"];
            var options = new[] { new { value = "ARCH", description = "Architecture" }, new { value = "MEP", description = "Services" }, new { value = "ARCH-INT", description = "Interiors" } };
            var id = (int)(await SeedAsync($"folders/{folder}/custom-attribute-definitions", new { name = "Discipline", type = "SINGLE_SELECT", options }))["id"];

            var page = await _client.SearchListItemsAsync("p1", id, "arch", "-linkedListsValue", 0, 1, CancellationToken.None);

            Assert.Equal("ARCH-INT", page.Results.Single().Value);
            Assert.Equal(2, page.Pagination.TotalResults);
            Assert.Contains("searchText=arch", page.Pagination.NextUrl);
        }

        [Fact]
        public async Task UnknownNamingStandardIsANotFoundResponse()
        {
            var ex = await Assert.ThrowsAsync<AutodeskHttpResponseException>(() => _client.GetNamingStandardV2Async(new GetNamingStandardRuleRequest("p1", "missing"), CancellationToken.None));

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
