using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Autodesk.HttpClient.Forma;
using Autodesk.HttpClient.Forma.Requests;
using CloudServices;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.FileSync;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;
using Melvitia.RemoteFileSystem.Forma.Permissions;
using Melvitia.RemoteFileSystem.Forma.Utilities;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Melvitia.RemoteFileSystem.Forma.Tests
{
    /// <summary>The Forma drive's own rules, on answers of the stand-in server on 127.0.0.1.</summary>
    public sealed class FormaRemoteFileSystemTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly FormaClient _client;

        public FormaRemoteFileSystemTests()
        {
            var services = new ServiceCollection();
            services.AddSingleton<ILogger>(NoOpLogger.Instance);
            services.ConfigureAll<FormaThreeLeggedServiceConfiguration>(o =>
            {
                o.BasePath = new Uri(_server.BaseAddress, "forma/");
                o.DesktopAuthenticator = new Authenticator();
            });
            services.AddFormaThreeLegged(_ => "refreshed-token");
            _client = services.BuildServiceProvider().GetRequiredService<FormaClient>();
        }

        public void Dispose() => _server.Dispose();

        private sealed class Authenticator : IDesktopAuthenticator
        {
            public string GetAuthToken() => "user-token";

            public void InvalidateToken()
            {
            }
        }

        private sealed class NamingStandards : INamingStandardSettings
        {
            public bool IsNamingStandardEnabled => false;

            public int FoldersBatchSize => 50;
        }

        private async Task<string> SeedFolderAsync(object body)
        {
            using var http = new System.Net.Http.HttpClient();
            var response = await http.PostAsync(new Uri(_server.BaseAddress, "forma/projects/p1/folders"), new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
            return (string)JObject.Parse(await response.Content.ReadAsStringAsync())["urn"];
        }

        [Fact]
        public async Task ListedFolderBecomesARemoteFolderUnderItsParent()
        {
            var parent = await SeedFolderAsync(new { name = "Project Files" });
            var child = await SeedFolderAsync(new { name = "Plans", parentUrn = parent, createdAt = "2024-03-01T10:00:00Z", updatedAt = "2024-03-02T11:30:00Z", createdByName = "Ann" });
            var folders = await _client.GetFoldersByUrnsAsync<FolderResponse>(new GetFoldersRequest("p1", new[] { child }));
            var factory = new RemoteObjectFactory(NoOpLogger.Instance, new NamingStandards());

            var folder = factory.CreateRemoteFolder(folders.results.Single(), parent, "p1", "user-1", "hub-1", new FileSystemId(new SyncObjectId("root"), string.Empty));

            Assert.Equal("Plans", folder.Name.ToString());
            Assert.Equal(child, folder.Id.UniqueId.Value);
            Assert.Equal(parent, folder.ParentId.UniqueId.Value);
            Assert.Equal(new DateTimeOffset(2024, 3, 2, 11, 30, 0, TimeSpan.Zero), folder.ModifiedAt);
            Assert.Equal("Ann", folder.Properties[PropertyNames.AuthorProperty].Value);
        }

        [Fact]
        public void ADocumentListedAtAnOlderVersionKeepsItsTipVersionInItsId()
        {
            var doc = new Autodesk.HttpClient.Forma.Responses.DocumentResponse("d1")
            {
                ParentFolderUrn = "f1",
                CreatedAt = "2024-03-01T10:00:00Z",
                TipVersionUrn = "d1?version=2",
                IncludedVersion = new Autodesk.HttpClient.Forma.Responses.DocumentVersionResponse { Urn = "d1?version=1", Name = "plan.dwg", UpdatedAt = "2024-03-01T10:00:00Z" },
            };

            var file = new RemoteObjectFactory(NoOpLogger.Instance, new NamingStandards()).CreateRemoteFile(doc, "p1", "user-1", "hub-1");

            Assert.Equal("d1?version=2", file.Id.ToFileMetaData().VersionUrn);
        }

        [Fact]
        public void MissingAuthorShowsTheServiceUserAndVersionsGetTheirLabel()
        {
            Assert.Equal("System", RemoteObjectFactory.AuthorValue(null).DisplayValue);
            Assert.Equal("v3", RemoteObjectFactory.VersionValue(3).DisplayValue);
        }

        [Fact]
        public async Task ARefusedTokenKeepsItsStatusAndServiceCodeWhenPassedOn()
        {
            var refused = new InvalidTokenExpectedHttpException(new HttpRequestInfo("GET", "oss", new Uri("http://oss.example/o1")),
                HttpResponseInfo.FromResponseError(System.Net.HttpStatusCode.Unauthorized, "denied", "TOKEN_EXPIRED"), null, "refused");
            var client = Melvitia.Applications.Tray.Tests.AnsweringStandIn.Create<Autodesk.FileTransfer.Client.Contracts.IFileTransferClient>(
                (nameof(Autodesk.FileTransfer.Client.Contracts.IFileTransferClient.GetMaxFileSizeForUploadAsync), _ => throw refused));
            var wrapper = new FileTransferClientWrapper(client, NoOpLogger.Instance, null);

            var passedOn = await Assert.ThrowsAsync<InvalidTokenExpectedHttpException>(() => wrapper.GetMaxFileSizeForUploadAsync());

            Assert.Equal("401", passedOn.ErrorCode);
            Assert.Equal("TOKEN_EXPIRED", passedOn.InternalErrorCode);
        }

        [Fact]
        public void PermissionActionsMapToTheirHighestCanonicalPermission()
        {
            var responses = JsonConvert.DeserializeObject<PermissionResponse[]>("[{\"urn\":\"f1\",\"actions\":[\"VIEW\",\"EDIT\",\"UNKNOWN\"]},{\"urn\":\"f2\",\"actions\":[\"VIEW\"]}]");

            var permissions = PermissionsMapper.Map(responses);

            Assert.Equal(CanonicalFilePermission.Edit, permissions.Single(p => p.FolderId == "f1").Permission);
            Assert.Equal(CanonicalFilePermission.View, permissions.Single(p => p.FolderId == "f2").Permission);
        }
    }
}
