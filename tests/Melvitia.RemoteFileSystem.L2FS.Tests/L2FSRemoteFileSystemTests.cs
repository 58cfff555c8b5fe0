using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.FileTransfer.Client;
using Autodesk.HttpClient.Common.HttpClientHandlers;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Autodesk.HttpClient.L2FS;
using Autodesk.HttpClient.L2FS.Requests;
using CloudServices;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common.Permissions;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.L2FS;
using Melvitia.RemoteFileSystem.L2FS.Permissions;
using Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations;
using Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations.FileSync;
using Melvitia.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Melvitia.RemoteFileSystem.L2FS.Tests
{
    /// <summary>The L2FS drive's own rules, on answers of the https stand-in server on 127.0.0.1:443 (OSS addresses are https on the default port).</summary>
    public sealed class L2FSRemoteFileSystemTests : IDisposable
    {
        private readonly CloudServer _server = new CloudServer(443, https: true);
        private readonly IL2FSClient _client;

        public L2FSRemoteFileSystemTests()
        {
            _server.Start();
            var services = new ServiceCollection();
            services.AddSingleton<ILogger>(NoOpLogger.Instance);
            services.AddSingleton<IRequestIdFallbackProvider, RequestIds>();
            services.Configure<L2FSThreeLeggedServiceConfiguration>(o =>
            {
                o.BasePath = new Uri(_server.BaseAddress, "l2fs/");
                o.DesktopAuthenticator = new Authenticator();
            });
            services.AddL2FSThreeLegged(_ => "refreshed-token");
            _client = services.BuildServiceProvider().GetRequiredService<IL2FSClient>();
        }

        public void Dispose() => _server.Dispose();

        private sealed class RequestIds : IRequestIdFallbackProvider
        {
            public string BuildFallbackRequestId() => "test-request";
        }

        private sealed class Authenticator : IDesktopAuthenticator
        {
            public string GetAuthToken() => "user-token";

            public void InvalidateToken()
            {
            }
        }

        [Fact]
        public async Task FileSystemPermissionsMapToTheHighestCanonicalPermission()
        {
            var response = await _client.RetrieveFileSystemPermissionsAsync(new RetrieveFileSystemPermissionsRequest(new L2FSContext("collection-1", "filesystem-1")), CancellationToken.None);

            var permissions = PermissionsMapper.Map(response);

            var permission = Assert.Single(permissions);
            Assert.Equal(response.Permissions.Single().Id, permission.FolderId);
            Assert.Equal(CanonicalFilePermission.FullControl, permission.Permission);
        }

        [Fact]
        public async Task AProjectsFirstSyncGivesItsFolderAndBothFilesAsAFirstSync()
        {
            var (bridge, published, _) = await FirstSyncAsync();

            Assert.Equal(SyncResponseType.Full.Reason.FirstSync, Assert.IsType<SyncResponseType.Full>(published.ResponseType).SyncReason);
            var drawings = Assert.Single(published.CurrentFolders);
            Assert.Equal(("Drawings", bridge.RootId), (drawings.Name.Value, drawings.ParentId.UniqueId.Value));
            Assert.Equal(new[] { ("bridge-notes.txt", bridge.RootId), ("plan.txt", bridge.DrawingsId) },
                published.CurrentFiles.Select(f => (f.Name.Value, f.ParentId.UniqueId.Value)).OrderBy(f => f.Item1));
        }

        [Fact]
        public async Task ANewFileInASyncedProjectsFolderIsUploadedAndDownloadsBack()
        {
            var (_, published, cache) = await FirstSyncAsync();
            var local = Path.GetTempFileName();
            File.WriteAllText(local, "new drawing");
            var transfer = new ServiceCollection().AddFileTransferClient(new ClientConfiguration(_ => Task.FromResult("user-token"), () => { }, "127.0.0.1", "oss/v2"))
                .BuildServiceProvider().GetRequiredService<Autodesk.FileTransfer.Client.Contracts.IFileTransferClient>();
            var requestIds = new RequestIdBuilder(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty);

            // Through the L2FS drive's own create (storage upload through OSS), then its own download.
            var created = await new CreateFileImplementation(cache, new L2FSFileUpload(_client, new Melvitia.Common.Utilities.IO.FileSystem(), transfer), CurrencyFactory())
                .ExecuteAsync(published.CurrentFolders.Single().Id, new FileSystemName("new.txt"), new Autodesk.Common.IO.FilePath(local), Array.Empty<IFileSystemReference>(), Array.Empty<IFileSystemReference>(), requestIds, CancellationToken.None);
            using var downloaded = new MemoryStream();
            await new DownloadFileImplementation(cache, _client, transfer, new FileTransferWebClient(AnsweringStandIn.Create<IExpectedExceptionDisplayFormatter>()))
                .ExecuteAsync(created.ResultFile.Id, downloaded, requestIds, CancellationToken.None);
            File.Delete(local);

            Assert.Equal("new.txt", created.ResultFile.Name.Value);
            Assert.Equal("new drawing", System.Text.Encoding.UTF8.GetString(downloaded.ToArray()));
        }

        [Fact]
        public async Task AnUnreachableServerFailsTheDrivesClientWithAnExpectedExceptionThatTheSyncLoopHandles()
        {
            // The L2FS client as the drive's registration configures it (121's options), its server out of reach.
            var services = new ServiceCollection();
            services.AddSingleton<ILogger>(NoOpLogger.Instance);
            services.AddSingleton<IRequestIdFallbackProvider, RequestIds>();
            services.AddSingleton(AnsweringStandIn.Create<ConfigurationOptions.IL2FSExternalConfiguration>(("get_" + nameof(ConfigurationOptions.IL2FSExternalConfiguration.L2FSBasePath), _ => new Uri("https://127.0.0.1:1/l2fs/"))));
            services.AddSingleton<IDesktopAuthenticator>(new Authenticator());
            services.AddSingleton(AnsweringStandIn.Create<IExpectedExceptionDisplayFormatter>());
            services.AddSingleton<Microsoft.Extensions.Options.IConfigureOptions<L2FSThreeLeggedServiceConfiguration>, ConfigurationOptions.L2FSConfigurationOptions>();
            services.AddL2FSThreeLegged(_ => "refreshed-token");
            var client = services.BuildServiceProvider().GetRequiredService<IL2FSClient>();

            var ex = await Assert.ThrowsAsync<ExpectedHttpException>(() => client.SyncFileSystemAsync(new SyncFileSystemRequest(new L2FSContext("c1", "fs1")), CancellationToken.None));
            Assert.IsAssignableFrom<Melvitia.Common.Contracts.Interfaces.IExpectedException>(ex);
        }

        [Fact]
        public async Task ASyncCancelledOnALaterPageResumesFromWhereItStarted()
        {
            var bridge = await BridgeProjectSeed.SeedAsync(_server.BaseAddress, "c1", "fs1");
            _server.MaxPageSize = 1;
            ISyncResponse published = null;
            var subscriber = AnsweringStandIn.Create<IRemoteFileSystemSubscriber>((nameof(IRemoteFileSystemSubscriber.ConsumeSyncResponseAsync), a => { published = (ISyncResponse)a[0]; return Task.CompletedTask; }));
            SyncClient Subscription(IL2FSClient client, string token) => new SyncClient(client, NoOpLogger.Instance, AnsweringStandIn.Create<IAuthenticator>(), subscriber, new ProjectInfoCache(),
                CurrencyFactory(), AnsweringStandIn.Create<IPermissionsSyncPolicy>(),
                AnsweringStandIn.Create<IRemotePermissionsConsumer>(), new RequestIdBuilder(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty),
                "Autodesk.DataSourceType.Fusion", L2FSMetaData.CreateProjectId("hub-1", new ProjectId("project-1"), string.Empty, bridge.RootId, bridge.L2fsUrl), false, token);
            // The second page's request is cancelled.
            var pages = 0;
            using var sync = Subscription(AnsweringStandIn.Create<IL2FSClient>((nameof(IL2FSClient.SyncFileSystemAsync), a => ++pages == 2
                ? Task.FromCanceled<Autodesk.HttpClient.L2FS.Responses.SyncFileSystemResponse>(new CancellationToken(true))
                : _client.SyncFileSystemAsync((SyncFileSystemRequest)a[0], (CancellationToken)a[1]))), null);

            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => sync.SyncAsync(CancellationToken.None));
            Assert.True(await sync.SyncAsync(CancellationToken.None));

            Assert.Equal("Drawings", Assert.Single(published.CurrentFolders).Name.Value);
            Assert.Equal(2, published.CurrentFiles.Count());
            // The published token is the one to resume from: a subscription started from it finds nothing new.
            using var resumed = Subscription(_client, ((SyncResponseType.Full)published.ResponseType).SyncToken);
            Assert.True(await resumed.SyncAsync(CancellationToken.None));
            Assert.Empty(published.CurrentFiles);
        }

        [Fact]
        public async Task ASyncWhosePublishingFailedPublishesTheSameChangesOnTheNextPass()
        {
            var bridge = await BridgeProjectSeed.SeedAsync(_server.BaseAddress, "c1", "fs1");
            ISyncResponse published = null;
            var consumed = 0;
            // The first response can't be stored; the next is taken.
            var subscriber = AnsweringStandIn.Create<IRemoteFileSystemSubscriber>((nameof(IRemoteFileSystemSubscriber.ConsumeSyncResponseAsync), a =>
            {
                published = (ISyncResponse)a[0];
                return ++consumed == 1 ? throw new Melvitia.Common.Contracts.Interfaces.ExpectedException("not stored") : Task.CompletedTask;
            }));
            using var sync = new SyncClient(_client, NoOpLogger.Instance, AnsweringStandIn.Create<IAuthenticator>(), subscriber, new ProjectInfoCache(),
                CurrencyFactory(), AnsweringStandIn.Create<IPermissionsSyncPolicy>(),
                AnsweringStandIn.Create<IRemotePermissionsConsumer>(), new RequestIdBuilder(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty),
                "Autodesk.DataSourceType.Fusion", L2FSMetaData.CreateProjectId("hub-1", new ProjectId("project-1"), string.Empty, bridge.RootId, bridge.L2fsUrl), false, null);

            await Assert.ThrowsAsync<Melvitia.Common.Contracts.Interfaces.ExpectedException>(() => sync.SyncAsync(CancellationToken.None));
            Assert.True(await sync.SyncAsync(CancellationToken.None));

            Assert.Equal(2, published.CurrentFiles.Count());
        }

        [Fact]
        public void EachServiceCollectionGetsTheDrivesSharedRegistrations()
        {
            new ServiceCollection().AddL2FSRemoteFileSystem("Autodesk.DataSourceType.Fusion");
            var services = new ServiceCollection();

            services.AddL2FSRemoteFileSystem("Autodesk.DataSourceType.Fusion");

            Assert.Contains(services, d => d.ServiceType == typeof(IProjectRootFolderProvider));
        }

        private static RemoteFileSystemCurrencyFactory CurrencyFactory() =>
            new RemoteFileSystemCurrencyFactory(new PropertiesCreator(), AnsweringStandIn.Create<IRemoteFileSystemSettings>((nameof(IRemoteFileSystemSettings.GenerateNewNameBasedOnMimeType), a => a[0])));

        /// <summary>Bridge's project seeded on the stand-in, and a new subscription's first sync of it (no token yet).</summary>
        private async Task<(BridgeProjectSeed Bridge, ISyncResponse Published, ProjectInfoCache Cache)> FirstSyncAsync()
        {
            var bridge = await BridgeProjectSeed.SeedAsync(_server.BaseAddress, "c1", "fs1");
            // The project as the drive lists it: its id is the file system's root folder (the project's sourceId).
            var projectId = L2FSMetaData.CreateProjectId("hub-1", new ProjectId("project-1"), string.Empty, bridge.RootId, bridge.L2fsUrl);
            ISyncResponse published = null;
            var subscriber = AnsweringStandIn.Create<IRemoteFileSystemSubscriber>((nameof(IRemoteFileSystemSubscriber.ConsumeSyncResponseAsync), a => { published = (ISyncResponse)a[0]; return Task.CompletedTask; }));
            var cache = new ProjectInfoCache();
            using var client = new SyncClient(_client, NoOpLogger.Instance, AnsweringStandIn.Create<IAuthenticator>(), subscriber, cache,
                CurrencyFactory(), AnsweringStandIn.Create<IPermissionsSyncPolicy>(),
                AnsweringStandIn.Create<IRemotePermissionsConsumer>(), new RequestIdBuilder(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty),
                "Autodesk.DataSourceType.Fusion", projectId, false, null);

            Assert.True(await client.SyncAsync(CancellationToken.None));
            return (bridge, published, cache);
        }

        [Fact]
        public void MetaDataRoundTripsThroughItsEnvelope()
        {
            var metaData = new MetaData(MetaDataFormat.Folder, "{\"projectId\":\"p-1\"}");

            var read = MetaData.Deserialize(metaData.Serialize());

            Assert.Equal(MetaDataFormat.Folder, read.Format);
            Assert.Equal("{\"projectId\":\"p-1\"}", read.Data);
        }
    }
}
