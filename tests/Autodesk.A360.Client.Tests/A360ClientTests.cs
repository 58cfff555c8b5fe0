using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Autodesk.A360.Client.Entities;
using Autodesk.A360.Client.Implementation;
using Autodesk.Http;
using Autodesk.Http.Fluent;
using Autodesk.Http.Pipeline;
using CloudServices;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Autodesk.A360.Client.Tests
{
    /// <summary>
    /// The A360 client against the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class A360ClientTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly A360Client _client;

        public A360ClientTests()
        {
            _client = new A360Client(new FluentRestClientFactory().Create(new RestClientPipelineBuilder(),
                new RestClientOptions { Host = new UriFragment { Scheme = "http", Host = _server.BaseAddress.Authority, Path = "a360" } }));
        }

        public void Dispose() => _server.Dispose();

        private async Task<string> SeedAsync(string what, object body)
        {
            using var http = new HttpClient();
            var answer = await http.PostAsync(new Uri(_server.BaseAddress, "dm/" + what), new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json"));
            return (string)JObject.Parse(await answer.Content.ReadAsStringAsync())["data"]!["id"]!;
        }

        [Fact]
        public async Task RequestWithoutItsIdIsRefusedBeforeAnyCall()
        {
            await Assert.ThrowsAsync<ArgumentNullException>(() => _client.GetItem(null!));
            var ex = await Assert.ThrowsAsync<ArgumentNullException>(() => _client.GetItem(new GetItemRequest()));
            Assert.Equal("request.ItemId", ex.ParamName);
            Assert.Empty(_server.Log);
        }

        [Fact]
        public async Task HubsOfTheEditionsAskedForAndTheirProjectsAreGatheredAcrossPages()
        {
            await SeedAsync("_hubs", new { name = "Free", edition = "free" });
            var pro = await SeedAsync("_hubs", new { name = "Pro", edition = "pro" });
            await SeedAsync("_hubs", new { name = "Team", edition = "team" });
            await SeedAsync("_projects", new { hubId = pro, name = "One" });
            await SeedAsync("_projects", new { hubId = pro, name = "Two" });

            var hubs = (await _client.GetAllHubs(new GetAllHubsRequest { PageSize = 1, Filters = new[] { new KeyValuePair<string, string>("edition", "pro,team") } })).Body;
            var projects = (await _client.GetAllHubProjects(new GetAllHubProjectsRequest { HubId = pro, PageSize = 1 })).Body;

            Assert.Equal(new[] { "Pro", "Team" }, hubs.Resources.Select(h => h.Attributes.Name));
            Assert.Equal(new[] { "One", "Two" }, projects.Resources.Select(p => p.Attributes.Name));
        }

        [Fact]
        public async Task ItemListsItsVersionsLatestFirstWithTheLatestAsTipReadByItsIdAndItsFolderAsParent()
        {
            var hub = await SeedAsync("_hubs", new { name = "Hub" });
            var project = await SeedAsync("_projects", new { hubId = hub, name = "One" });
            var root = (await _client.GetProject(new GetProjectRequest { ProjectId = project })).Body.Resources.Relationships.RootFolder.Data.Id;
            var item = await SeedAsync("CreateItem", new { project, parentFolderUrn = root, versionName = "plan.dwg", storageUrn = "urn:adsk.objects:os.object:wip.dm.prod/plan" });
            await SeedAsync("CreateAnyVersion", new { parentItemUrn = item, name = "plan.dwg", storageUrn = "urn:adsk.objects:os.object:wip.dm.prod/plan2" });
            await SeedAsync("CreateAnyVersion", new { parentItemUrn = item, name = "plan3.dwg", storageUrn = "urn:adsk.objects:os.object:wip.dm.prod/plan3" });

            var versions = (await _client.GetItemVersions(new GetItemVersionsRequest { ItemId = item })).Body.Resources;
            var tip = (await _client.GetItemTip(new GetItemTipRequest { ItemId = item })).Body.Resources;
            var version = (await _client.GetVersion(new GetVersionRequest { VersionId = Uri.EscapeDataString(tip.Id) })).Body.Resources;
            var parent = (await _client.GetItemParent(new GetItemParentRequest { ItemId = item })).Body.Resources;

            Assert.Equal(new[] { 3, 2, 1 }, versions.Select(v => (int)v.Attributes.Version));
            Assert.Equal("plan3.dwg", version.Attributes.Name);
            Assert.Equal(item, version.Relationships.Item.Data.Id);
            Assert.Equal(root, parent.Id);
        }

        [Fact]
        public async Task MissingItemOrRouteThrowsWithTheServiceError()
        {
            var ex = await Assert.ThrowsAsync<A360Exception>(() => _client.GetItem(new GetItemRequest { ItemId = "urn:adsk.wipprod:dm.lineage:none" }));
            var route = await Assert.ThrowsAsync<A360Exception>(() => _client.GetItemComments(new GetItemCommentsRequest { ItemId = "urn:adsk.wipprod:dm.lineage:none" }));

            Assert.Equal(404, ex.ErrorCode);
            Assert.Equal("ERR_NOT_FOUND", ex.A360Errors.Errors.Single().Code);
            Assert.Equal(404, route.ErrorCode);
            Assert.NotEmpty(route.A360Errors.Errors);
        }
    }
}
