using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.Common;
using CloudServices;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.FileSync;
using Microsoft.Extensions.DependencyInjection;
using Melvitia.Applications.Tray.Tests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Melvitia.RemoteFileSystem.Forma.Tests
{
    /// <summary>The Docs drive's sync client (046) on the desktop-sync routes of the stand-in, for a project seeded on its data-management side:
    /// a subscription's first sync, then what its tokens see.</summary>
    public sealed class DocsDesktopSyncTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly System.Net.Http.HttpClient _http = new System.Net.Http.HttpClient();

        public void Dispose()
        {
            _http.Dispose();
            _server.Dispose();
        }

        private sealed class Settings : ISyncClientSettings
        {
            private readonly Uri _base;

            public Settings(Uri @base) => _base = @base;

            public string ImpersonatedUserId => string.Empty;

            public bool IsViewDownloadEnabled => false;

            public string GetSyncPostData(string syncToken) => "{\"syncToken\":\"" + syncToken + "\", \"limit\": 1000}";

            public string GetSyncStatusPostData(string folderSyncToken, string docSyncToken, string permissionsSyncToken = null)
                => "[{\"syncToken\":\"" + folderSyncToken + "\", \"referenceId\": \"folders\"}, {\"syncToken\":\"" + docSyncToken + "\", \"referenceId\": \"documents\"}]";

            public string GetURLTargetForFolderSync(string projectId) => _base + "acc/projects/" + projectId + "/folders:desktop-sync";

            public string GetURLTargetForDocSync(string projectId) => _base + "acc/projects/" + projectId + "/documents:desktop-sync";

            public string GetURLTargetForSyncStatus(string projectId) => _base + "acc/projects/" + projectId + "/api:desktop-sync-status";

            public string GetURLForFolderPermission(string projectId) => _base + "acc/projects/" + projectId + "/permissions:desktop-sync";
        }

        private sealed class Authenticator : IAuthenticator
        {
            public event EventHandler LoginStatusChanged { add { } remove { } }

            public event EventHandler<IrrevocableCancelEventArgs> LoginValidator { add { } remove { } }

            public bool IsAuthenticated() => true;

            public string GetOAuth2AccessToken() => "user-1";

            public bool RefreshOAuth2Token(bool waitToFinish) => true;

            public string UserId => "user-1";

            public string UserName => "User One";

            public string UserEmail => "user1@example.com";
        }

        private sealed class NamingStandards : INamingStandardSettings
        {
            public bool IsNamingStandardEnabled => false;

            public int FoldersBatchSize => 50;
        }

        private async Task<JToken> PostAsync(string path, object body)
        {
            var response = await _http.PostAsync(new Uri(_server.BaseAddress, path), new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();
            return JObject.Parse(await response.Content.ReadAsStringAsync())["data"];
        }

        [Fact]
        public async Task FirstSyncGivesTheProjectsFoldersAndDocumentsAsAFullFirstSyncAndATokenOnlyWhatChangedAfterIt()
        {
            var hub = (string)(await PostAsync("dm/_hubs", new { name = "Docs hub", edition = "bim" }))["id"];
            var project = await PostAsync("dm/_projects", new { hubId = hub, name = "Tower" });
            var projectId = (string)project["id"];
            var root = (string)project["attributes"]["rootFolderUrn"];
            var top = (string)(await PostAsync("dm/GetHubProjectTopFolders", new { projectId }))[0]["id"];
            var storage = (string)(await PostAsync("dm/CreateStorage", new { folderUrn = top }))["id"];
            (await _http.PutAsync(new Uri(_server.BaseAddress, "oss/v2/buckets/wip.dm.prod/objects/" + storage.Split('/').Last()), new StringContent("hello from the Tower project"))).EnsureSuccessStatusCode();
            var item = (string)(await PostAsync("dm/CreateItem", new { parentFolderUrn = top, project = projectId, versionName = "hello-tower.txt", storageUrn = storage }))["id"];

            ISyncResponse published = null;
            var subscriber = AnsweringStandIn.Create<IRemoteFileSystemSubscriber>((nameof(IRemoteFileSystemSubscriber.ConsumeSyncResponseAsync), a => { published = (ISyncResponse)a[0]; return Task.CompletedTask; }));
            // The first sync of a new subscription: no token yet, so its reason is the initial sync.
            using var client = NewSyncClient(projectId, root, subscriber, out var helper);

            Assert.True(await client.SyncAsync(CancellationToken.None));

            // The subscription listener initializes the subscription (SubscriptionInitializedAsync) on this response.
            Assert.Equal(SyncResponseType.Full.Reason.FirstSync, Assert.IsType<SyncResponseType.Full>(published.ResponseType).SyncReason);
            var folder = published.CurrentFolders.Single();
            Assert.Equal("Project Files", folder.Name.ToString());
            Assert.Equal(root, folder.ParentId.UniqueId.Value);
            var file = published.CurrentFiles.Single();
            Assert.Equal("hello-tower.txt", file.Name.ToString());
            Assert.Equal(item, file.Id.UniqueId.Value);
            Assert.Equal(top, file.ParentId.UniqueId.Value);
            Assert.Equal(28, file.FileSize);

            var first = JObject.Parse(((SyncResponseType.Full)published.ResponseType).SyncToken);
            var folderToken = (string)first["FoldersSyncToken"];
            var documentToken = (string)first["DocumentsSyncToken"];
            var unchanged = await helper.GetSyncStatusesAsync(folderToken, documentToken, null, CancellationToken.None);
            Assert.False(unchanged.FolderStatus.Update || unchanged.DocumentStatus.Update);
            // A token the server never issued (as after its reset) is answered with an overwrite.
            Assert.True((await helper.GetSyncStatusesAsync("999", documentToken, null, CancellationToken.None)).HasOverwrite);

            await PostAsync("dm/CreateFolder", new { project = projectId, parentFolderUrn = top, name = "Plans" });
            var changed = await helper.GetSyncStatusesAsync(folderToken, documentToken, null, CancellationToken.None);
            Assert.True(changed.FolderStatus.Update);
            Assert.False(changed.DocumentStatus.Update);
            var later = await helper.GetFolderSyncResponsesAsync(folderToken, CancellationToken.None);
            Assert.Equal(new[] { "Plans" }, later.SelectMany(r => r.Current.Data).Select(f => f.Name));
        }

        [Fact]
        public async Task ChangesWhosePublishingFailedArePublishedAgainOnTheNextPass()
        {
            var hub = (string)(await PostAsync("dm/_hubs", new { name = "Docs hub", edition = "bim" }))["id"];
            var project = await PostAsync("dm/_projects", new { hubId = hub, name = "Tower" });
            var projectId = (string)project["id"];
            var top = (string)(await PostAsync("dm/GetHubProjectTopFolders", new { projectId }))[0]["id"];
            var storage = (string)(await PostAsync("dm/CreateStorage", new { folderUrn = top }))["id"];
            await PostAsync("dm/CreateItem", new { parentFolderUrn = top, project = projectId, versionName = "hello-tower.txt", storageUrn = storage });

            ISyncResponse published = null;
            int consumed = 0;
            // The first response can't be stored; the next is taken.
            var subscriber = AnsweringStandIn.Create<IRemoteFileSystemSubscriber>((nameof(IRemoteFileSystemSubscriber.ConsumeSyncResponseAsync), a =>
            {
                published = (ISyncResponse)a[0];
                return ++consumed == 1 ? throw new ExpectedException("not stored") : Task.CompletedTask;
            }));
            using var client = NewSyncClient(projectId, (string)project["attributes"]["rootFolderUrn"], subscriber, out _);

            await Assert.ThrowsAsync<ExpectedException>(() => client.SyncAsync(CancellationToken.None));
            await client.SyncAsync(CancellationToken.None);

            Assert.Equal("hello-tower.txt", published.CurrentFiles.Single().Name.ToString());
        }

        /// <summary>A Docs subscription's sync client on the stand-in, and the API helper it reads through.</summary>
        private SyncClient NewSyncClient(string projectId, string root, IRemoteFileSystemSubscriber subscriber, out SyncClientApiHelper helper)
        {
            var services = new ServiceCollection();
            services.AddHttpClient(SyncClientApi.HttpPipelineName);
            services.AddHttpClientCommon();
            var authenticator = new Authenticator();
            var api = new SyncClientApi(services.BuildServiceProvider().GetRequiredService<Autodesk.HttpClient.Contracts.IHttpClientFactory>(), authenticator,
                new Settings(_server.BaseAddress), new SynchronizationFactory(), new SystemWrapper(), NoOpLogger.Instance, projectId);
            helper = new SyncClientApiHelper(authenticator, api);
            return new SyncClient(helper, new SyncUpdateFactory(), authenticator, new RemoteObjectFactory(NoOpLogger.Instance, new NamingStandards()),
                AnsweringStandIn.Create<MediatR.IMediator>(), subscriber, NoOpLogger.Instance, AnsweringStandIn.Create<IRemotePermissionsConsumer>(), "Autodesk.DataSourceType.BIMDocs",
                new FileSystemId("hub", string.Empty), new FileSystemId(new SyncObjectId(root), string.Empty), false, string.Empty, projectId,
                AnsweringStandIn.Create<Melvitia.RemoteFileSystem.Common.Permissions.IPermissionsSyncPolicy>());
        }
    }
}
