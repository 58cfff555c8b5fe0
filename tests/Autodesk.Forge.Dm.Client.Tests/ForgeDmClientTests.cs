using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Autodesk.Forge.Dm.Client;
using Autodesk.Forge.Dm.Client.Entities;
using Autodesk.Forge.Dm.Client.Entities.Requests;
using CloudServices;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Autodesk.Forge.Dm.Client.Tests
{
    /// <summary>
    /// The data-management client against the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class ForgeDmClientTests : IDisposable
    {
        private static readonly RequestExtension FileType = new RequestExtension("items:autodesk.core:File", "1.0");
        private readonly CloudServer _server = CloudServer.StartOnFreePort();

        public void Dispose() => _server.Dispose();

        private ForgeDmClient Client(string user = "alice", ForgeDmThreeLeggedOptions? options = null)
        {
            options ??= new ForgeDmThreeLeggedOptions();
            options.DesktopTokenProvider = _ => Task.FromResult(user);
            return new ForgeDmClient(new HttpClient { BaseAddress = new Uri(_server.BaseAddress, "dm/") }, options);
        }

        private async Task<string> SeedAsync(string operation, object body)
        {
            using var http = new HttpClient();
            var answer = await http.PostAsync(new Uri(_server.BaseAddress, "dm/" + operation), new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json"));
            return (string)JObject.Parse(await answer.Content.ReadAsStringAsync())["data"]!["id"]!;
        }

        /// <summary>A hub with one project; answers the project and its "Project Files" folder.</summary>
        private async Task<(string Project, ForgeDmUrn Folder)> ProjectAsync()
        {
            var hub = await SeedAsync("_hubs", new { name = "Hub" });
            var project = await SeedAsync("_projects", new { hubId = hub, name = "Tower" });
            var top = await Client().GetHubProjectTopFolders(new GetHubProjectTopFoldersRequest { HubId = hub, ProjectId = project });
            return (project, top.Folders.Single().Urn);
        }

        private async Task<ForgeDmUrn> ItemAsync(string project, ForgeDmUrn folder, string name, CreateVersionRef[]? refs = null)
        {
            var storage = await Client().CreateStorage(new CreateStorageRequest { Project = project, FileName = name, FolderUrn = folder });
            var item = await Client().CreateItem(new CreateItemRequest
            {
                Project = project, ParentFolderUrn = folder, ItemExtension = FileType, VersionExtension = FileType, VersionName = name, StorageUrn = storage.Id, Refs = refs,
            });
            return item.Item.Urn;
        }

        [Fact]
        public void UrnMustStartWithUrn()
        {
            Assert.Throws<ArgumentException>(() => ForgeDmUrn.FromString("b.project"));
            Assert.Throws<ArgumentException>(() => ForgeDmUrn.FromString(""));
            Assert.Equal(ForgeDmUrn.FromString("urn:a:B"), ForgeDmUrn.FromString("URN:A:b"));
        }

        [Fact]
        public async Task MissingRequestIsRefusedBeforeAnyCall()
        {
            await Assert.ThrowsAsync<ArgumentNullException>(() => Client().GetItem(null!));
            Assert.Empty(_server.Log);
        }

        [Fact]
        public async Task FailureThrowsWithTheErrorDocumentAndUnauthorizedInvalidatesToken()
        {
            var (project, _) = await ProjectAsync();
            var missing = await Assert.ThrowsAsync<ForgeDmClientException>(() => Client().GetFolder(new GetFolderRequest { Project = project, FolderUrn = ForgeDmUrn.FromString("urn:f:none") }));
            Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
            Assert.Equal("NOT_FOUND", missing.Document!.Errors[0].ErrorCode);

            bool invalidated = false;
            _server.InjectFault("GetHubs", HttpStatusCode.Unauthorized, 1);
            var ex = await Assert.ThrowsAsync<ForgeDmClientException>(() => Client(options: new ForgeDmThreeLeggedOptions { Retries = 3, DesktopTokenInvalidate = () => invalidated = true }).GetHubs(new GetHubsRequest()));
            Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode);
            Assert.Equal("Fault injected by the test", ex.Document!.Errors[0].Detail);
            Assert.True(invalidated);
        }

        [Fact]
        public async Task TopFoldersAreThoseOfTheProjectAskedFor()
        {
            var hub = await SeedAsync("_hubs", new { name = "Hub" });
            await SeedAsync("_projects", new { hubId = hub, name = "Tower" });
            var project = await SeedAsync("_projects", new { hubId = hub, name = "Bridge" });

            var top = await Client().GetHubProjectTopFolders(new GetHubProjectTopFoldersRequest { HubId = hub, ProjectId = project });

            Assert.Equal(new[] { "Project Files" }, top.Folders.Select(f => f.Name));
        }

        [Fact]
        public async Task ServerErrorIsRetried()
        {
            await SeedAsync("_hubs", new { name = "Hub" });
            _server.InjectFault("GetHubs", HttpStatusCode.ServiceUnavailable, 2);

            var hubs = await Client(options: new ForgeDmThreeLeggedOptions { Retries = 2 }).GetHubs(new GetHubsRequest());

            Assert.Equal("Hub", hubs.Hubs.Single().Name);
            Assert.Equal(3, _server.Log.Count(l => l.EndsWith("/GetHubs", StringComparison.Ordinal)));
        }

        [Fact]
        public async Task ProjectsArePagedByTheNextLink()
        {
            var hub = await SeedAsync("_hubs", new { name = "Hub" });
            await SeedAsync("_projects", new { hubId = hub, name = "One" });
            await SeedAsync("_projects", new { hubId = hub, name = "Two" });
            _server.MaxPageSize = 1;

            var first = await Client().GetHubProjects(new GetHubProjectsRequest { HubId = hub });
            var second = await Client().GetHubProjects(new GetHubProjectsRequest { HubId = hub, PageNumber = first.NextPage!.Number });

            Assert.Equal(new[] { "One", "Two" }, first.Projects.Concat(second.Projects).Select(p => p.Name));
            Assert.Null(second.NextPage);
        }

        [Fact]
        public async Task VersionWithAReferenceIsListedWithTheReferencedItem()
        {
            var (project, folder) = await ProjectAsync();
            var drawings = (await Client().CreateFolder(new CreateFolderRequest { Project = project, ParentFolderUrn = folder, Name = "Drawings", Extension = FileType })).Folder;
            var xref = await ItemAsync(project, drawings.Urn, "xref.dwg");
            var xrefVersion = (await Client().GetItem(new GetItemRequest { Project = project, ItemUrn = xref })).Item.TipVersion.Urn;
            var plan = await ItemAsync(project, drawings.Urn, "plan.dwg");

            var version = (await Client().CreateAnyVersion(new CreateAnyVersionRequest
            {
                Project = project, ParentItemUrn = plan, Name = "plan.dwg", Extension = FileType, StorageUrn = "urn:adsk.objects:os.object:wip.dm.prod/v2",
                Refs = new[] { new CreateVersionRef { ResourceUrn = xrefVersion, Extension = new RequestExtension("xrefs:autodesk.core:Xref", "1.0") } },
            })).Version;
            var refs = await Client().ListRefs(new ListRefsRequest { Project = project, VersionIds = new[] { version.Id } });

            Assert.Equal(2, version.VersionNumber);
            Assert.Equal(version.Id, refs.References.Single().Meta.FromId);
            Assert.Equal(xref, refs.IncludedItems.Single().Urn);
            Assert.Equal(drawings.Urn, refs.IncludedItems.Single().ParentFolderUrn);
        }

        [Fact]
        public async Task ItemReservedByAnotherUserIsAConflict()
        {
            var (project, folder) = await ProjectAsync();
            var item = await ItemAsync(project, folder, "plan.dwg");
            var reserved = (await Client("alice").ReserveItem(new ReserveItemRequest { Project = project, ItemUrn = item })).Item;

            var ex = await Assert.ThrowsAsync<ForgeDmClientException>(() => Client("bob").ReserveItem(new ReserveItemRequest { Project = project, ItemUrn = item }));

            Assert.Equal("alice", reserved.ReservedUserId);
            Assert.Equal(HttpStatusCode.Conflict, ex.StatusCode);
            Assert.False((await Client("alice").UnreserveItem(new UnreserveItemRequest { Project = project, ItemUrn = item })).Item.Reserved);
        }
    }
}
