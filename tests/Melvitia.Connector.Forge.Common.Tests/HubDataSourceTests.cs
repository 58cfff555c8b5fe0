using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.DM.Wip;
using Autodesk.WipDm.Client;
using Autodesk.WipDm.Client.Entities;
using CloudServices;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.FileTransfer;
using Melvitia.Connector.Forge.Common.Settings;
using Xunit;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;
using Folder = Autodesk.WipDm.Client.Entities.Folder;
using Item = Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.Item;

namespace Melvitia.Connector.Forge.Common.Tests
{
    /// <summary>
    /// A hub's folders and files through the connector's WIP connection, against the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class HubDataSourceTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly WipDmClient _seed;
        private readonly HubDataSource _hub;

        public HubDataSourceTests()
        {
            var wipUri = new Uri(_server.BaseAddress, "wip/");
            _seed = new WipDmClient(new HttpClient { BaseAddress = wipUri }, new WipDmThreeLeggedOptions());
            var connection = new WipConnection(new Token(), wipUri, "test-");
            _hub = new HubDataSource(null, connection, null, "test-", null, "org", new FileTransfererFactory(), CancellationToken.None, false);
            _hub.SetRootForTestingOnly(new Item("hub-root", "Hub", new RelativePath(string.Empty), DateTime.Now, DateTime.Now, true));
        }

        public void Dispose() => _server.Dispose();

        private sealed class Token : IAuthentication
        {
            public string GetBearerToken(bool refresh) => "token";

            public void RefreshOAuth2Token(bool refreshImmediately)
            {
            }
        }

        private async Task<Folder> FolderAsync(Folder? parent, string name)
            => (await _seed.CreateFolders(new CreateFoldersRequest { Folders = new[] { new Folder { ParentFolderUrn = parent?.Urn!, Name = name } } })).Body.Single();

        private async Task FileAsync(Folder folder, string name)
        {
            var file = new VersionAndLineage { Lineage = new Lineage { ParentFolderUrn = folder.Urn, Title = name }, VersionedFile = new VersionedFile { Name = name, Title = name, StorageType = StorageType.Oss, FileSize = 12 } };
            await _seed.CreateVersionedFiles(new CreateVersionedFilesRequest { VersionsAndLineages = { file } });
        }

        private static Item FolderItem(Folder folder, string path) => new Item(folder.Urn.ToString(), folder.Name, new RelativePath(path), DateTime.Now, DateTime.Now, true);

        [Fact]
        public async Task ListingAFolderGivesItsFoldersAndFiles()
        {
            var project = await FolderAsync(null, "Project");
            await FolderAsync(project, "Drawings");
            await FileAsync(project, "plan.dwg");

            var children = _hub.GetChildren(new ExecutionContext(), FolderItem(project, "Project"), false);

            var folder = children.Single(c => c.IsFolder);
            var file = children.Single(c => !c.IsFolder);
            Assert.Equal("Drawings", folder.Name);
            Assert.Equal(@"Project\Drawings", folder.RelativePath.Value.Replace('/', '\\'));
            Assert.Equal("plan.dwg", file.Name);
            Assert.Contains(file.Properties, p => p.Name == "System.Size" && p.Value == "12");
            Assert.Equal("Drawings", _hub.GetChildren(new ExecutionContext(), FolderItem(project, "Project"), true).Single().Name);
        }

        [Fact]
        public async Task DeletingAFileRemovesItsLineageAndLeavesTheOthers()
        {
            var project = await FolderAsync(null, "Project");
            await FileAsync(project, "plan.dwg");
            await FileAsync(project, "site.dwg");
            var plan = _hub.GetChildren(new ExecutionContext(), FolderItem(project, "Project"), false).Single(c => c.Name == "plan.dwg");

            var deleted = _hub.Delete(new ExecutionContext(), new[] { plan });

            Assert.Equal("plan.dwg", deleted.Single().Name);
            Assert.Equal("site.dwg", _hub.GetChildren(new ExecutionContext(), FolderItem(project, "Project"), false).Single().Name);
            Assert.Throws<ArgumentException>(() => _hub.Delete(new ExecutionContext(), Array.Empty<Item>()));
        }

        [Fact]
        public async Task AFolderTheServiceDoesNotKnowFailsWithItsErrorCode()
        {
            var project = await FolderAsync(null, "Project");
            var gone = new Item("urn:adsk.wipprod:fs.folder:co.gone", "Gone", new RelativePath(@"Project\Gone"), DateTime.Now, DateTime.Now, true);

            var ex = Assert.Throws<HttpExpectedException>(() => _hub.GetChildren(new ExecutionContext(), gone, false));

            Assert.Equal("NOT_FOUND", ex.InternalErrorCode);
            Assert.Equal(System.Net.HttpStatusCode.NotFound, ((WipDmException)ex.InnerException).Response.StatusCode);
            Assert.Empty(_hub.GetChildren(new ExecutionContext(), FolderItem(project, "Project"), false));
        }

        [Fact]
        public async Task ADownloadOverALongerFileLeavesOnlyTheDownloadedBytes()
        {
            // OSS addresses are https on the default port.
            using var oss = new CloudServer(443, https: true);
            oss.Start();
            using (var http = new HttpClient())
            {
                (await http.PutAsync(new Uri(oss.BaseAddress, "oss/v2/buckets/wip/objects/plan.dwg"), new StringContent("new plan"))).EnsureSuccessStatusCode();
            }
            var path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, "an older and longer plan");
            var settings = AnsweringStandIn.Create<IServerSettings>(("get_" + nameof(IServerSettings.DirectS3ApiBase), _ => "127.0.0.1"), ("get_" + nameof(IServerSettings.DirectS3ApiPath), _ => "oss/v2"));

            await new DirectS3FileTransferer(new FileTransfererFactory(), new WipConnection(new Token(), new Uri(_server.BaseAddress, "wip/"), "test-"), settings)
                .DownloadAsync(null, path, "wip", "plan.dwg", CancellationToken.None);

            Assert.Equal("new plan", System.IO.File.ReadAllText(path));
            System.IO.File.Delete(path);
        }

        private sealed class Uploading : UploadHelper
        {
            public Uploading(IWipConnection connection, IServerSettings settings)
                : base(new ExecutionContext(), connection, null, new Item("hub-root", "Hub", new RelativePath(string.Empty), DateTime.Now, DateTime.Now, true), settings, AnsweringStandIn.Create<IUploader>(), false)
            {
            }

            // The upload's storage and WIP calls are not what is looked at here.
            internal override UploadResponse AddVersion(IProjectNameManager projectNameManager, VersionedFile existingVersion, Item container, string fileName, string filePath, System.Collections.Generic.IEnumerable<ReferencedItem>? children, System.Collections.Generic.IEnumerable<ReferencedItem>? circularReferencesToUploadedItem, string title, CancellationToken cancellationToken)
                => new UploadResponse();
        }

        [Fact]
        public void AFileWithoutAnExtensionUploadsWhenNoExtensionIsBlocked()
        {
            var settings = AnsweringStandIn.Create<IServerSettings>(("get_" + nameof(IServerSettings.BlockUploadFileExtensions), _ => string.Empty));

            var response = new Uploading(new WipConnection(new Token(), new Uri(_server.BaseAddress, "wip/"), "test-"), settings)
                .Upload(new Item("project", "Project", new RelativePath("Project"), DateTime.Now, DateTime.Now, true), "README", new ExistingItemInformation(ExistingItemInformation.ItemExistence.Exists, null), null, null, null, CancellationToken.None, false);

            Assert.NotNull(response);
        }
    }
}
