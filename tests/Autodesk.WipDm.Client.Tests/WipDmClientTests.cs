using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.WipDm.Client;
using Autodesk.WipDm.Client.Entities;
using CloudServices;
using Xunit;

namespace Autodesk.WipDm.Client.Tests
{
    /// <summary>
    /// The WIP data-management client against the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class WipDmClientTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly WipDmClient _client;

        public WipDmClientTests()
        {
            _client = new WipDmClient(new HttpClient { BaseAddress = new Uri(_server.BaseAddress, "wip/") }, new WipDmThreeLeggedOptions());
        }

        public void Dispose() => _server.Dispose();

        private async Task<Folder> FolderAsync(Urn? parent, string name)
            => (await _client.CreateFolders(new CreateFoldersRequest { Folders = new[] { new Folder { ParentFolderUrn = parent!, Name = name } } })).Body.Single();

        private async Task<VersionAndLineage> FileAsync(Urn folder, string name)
        {
            var file = new VersionAndLineage { Lineage = new Lineage { ParentFolderUrn = folder, Title = name }, VersionedFile = new VersionedFile { Name = name, StorageType = StorageType.Oss } };
            return (await _client.CreateVersionedFiles(new CreateVersionedFilesRequest { VersionsAndLineages = { file } })).Body.LineageAndVersions.Single();
        }

        [Fact]
        public async Task MissingRequestIsRefusedAndFailureStatusThrows()
        {
            await Assert.ThrowsAsync<ArgumentNullException>(() => _client.GetFolder(null!));
            Assert.Empty(_server.Log);
            var ex = await Assert.ThrowsAsync<WipDmClientException>(() => _client.GetFolder(new GetFolderRequest { Urn = Urn.FromString("urn:f:none") }));
            Assert.Equal(HttpStatusCode.NotFound, ex.StatusCode);
            Assert.Contains("urn:f:none", ex.ResponseBody);
        }

        [Fact]
        public async Task PagedContentsAreJoinedAcrossPages()
        {
            var root = await FolderAsync(null, "root");
            await FolderAsync(root.Urn, "b");
            await FolderAsync(root.Urn, "a");
            await FileAsync(root.Urn, "plan.dwg");
            _server.MaxPageSize = 2;

            var contents = await ((IWipDmPagingClient)_client).GetFolderContents(new GetFolderContentsRequest { Urn = root.Urn });

            Assert.Equal(new[] { "a", "b" }, contents.Folders.Select(f => f.Name));
            Assert.Equal("plan.dwg", contents.VersionedFiles.Single().VersionedFile.Name);
            Assert.Equal(2, _server.Log.Count(l => l.EndsWith("/GetFolderContents", StringComparison.Ordinal)));
        }

        [Fact]
        public async Task RenamedFileKeepsItsLineageAndDeletedLineageLeavesTheFolder()
        {
            var root = await FolderAsync(null, "root");
            var file = await FileAsync(root.Urn, "plan.dwg");

            var renamed = (await _client.RenameEntity(new RenameEntityRequest { Urn = file.Lineage.Urn, NewName = "site.dwg" })).Body.VersionedFile;
            await ((IWipDmPagingClient)_client).DeleteLineages(new DeleteLineagesRequest { LineageUrns = new HashSet<Urn> { file.Lineage.Urn } });

            Assert.Equal("site.dwg", renamed.VersionedFile.Name);
            Assert.Equal(file.Lineage.Urn, renamed.Lineage.Urn);
            Assert.Empty((await ((IWipDmPagingClient)_client).GetFolderContents(new GetFolderContentsRequest { Urn = root.Urn })).VersionedFiles);
        }
    }
}
