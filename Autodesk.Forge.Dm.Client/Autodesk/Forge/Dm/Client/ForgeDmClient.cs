using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Forge.Dm.Client.Entities;
using Autodesk.Forge.Dm.Client.Entities.Generic;
using Autodesk.Forge.Dm.Client.Entities.Requests;
using Autodesk.Forge.Dm.Client.Entities.Responses;
using Autodesk.JsonApi.Model;
using Newtonsoft.Json;
using Version = Autodesk.Forge.Dm.Client.Entities.Generic.Version;

namespace Autodesk.Forge.Dm.Client
{
    /// <summary>
    /// Calls each operation as POST {base}/{operation name} (for example POST .../GetItem) with
    /// the request's fields as camel-case JSON, and reads the entities out of the JSON:API
    /// document returned.
    /// </summary>
    public sealed class ForgeDmClient : IForgeDmClient
    {
        private readonly ForgeDmTransport _transport;

        /// <param name="http">A client whose BaseAddress is the service's address, ending in '/'.</param>
        public ForgeDmClient(HttpClient http, ForgeDmThreeLeggedOptions options)
        {
            _transport = new ForgeDmTransport(http, options);
        }

        public async Task<GetHubsResponse> GetHubs(GetHubsRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(GetHubs), request, ct).ConfigureAwait(false);
            var r = new GetHubsResponse { StatusCode = status, Document = d };
            r.Hubs = ForgeEntityReader.All<Hub>(d.Resources);
            return r;
        }

        public async Task<GetHubProjectsResponse> GetHubProjects(GetHubProjectsRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(GetHubProjects), request, ct).ConfigureAwait(false);
            var r = new GetHubProjectsResponse { StatusCode = status, Document = d };
            r.Projects = ForgeEntityReader.All<Project>(d.Resources); r.NextPage = NextPage(d);
            return r;
        }

        public async Task<GetProjectResponse> GetHubProject(GetHubProjectRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(GetHubProject), request, ct).ConfigureAwait(false);
            var r = new GetProjectResponse { StatusCode = status, Document = d };
            r.Project = ForgeEntityReader.Single<Project>(d);
            return r;
        }

        public async Task<GetHubProjectTopFoldersResponse> GetHubProjectTopFolders(GetHubProjectTopFoldersRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(GetHubProjectTopFolders), request, ct).ConfigureAwait(false);
            var r = new GetHubProjectTopFoldersResponse { StatusCode = status, Document = d };
            r.Folders = ForgeEntityReader.All<Folder>(d.Resources);
            return r;
        }

        public async Task<FolderResponse> GetFolder(GetFolderRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(GetFolder), request, ct).ConfigureAwait(false);
            var r = new FolderResponse { StatusCode = status, Document = d };
            r.Folder = ForgeEntityReader.Single<Folder>(d);
            return r;
        }

        public async Task<GetItemResponse> GetItem(GetItemRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(GetItem), request, ct).ConfigureAwait(false);
            var r = new GetItemResponse { StatusCode = status, Document = d };
            r.Item = ForgeEntityReader.Single<Item>(d);
            return r;
        }

        public async Task<FolderResponse> CreateFolder(CreateFolderRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(CreateFolder), request, ct).ConfigureAwait(false);
            var r = new FolderResponse { StatusCode = status, Document = d };
            r.Folder = ForgeEntityReader.Single<Folder>(d);
            return r;
        }

        public async Task<ItemResponse> CreateItem(CreateItemRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(CreateItem), request, ct).ConfigureAwait(false);
            var r = new ItemResponse { StatusCode = status, Document = d };
            r.Item = ForgeEntityReader.Single<Item>(d);
            return r;
        }

        public async Task<CreateVersionResponse> CreateAnyVersion(CreateAnyVersionRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(CreateAnyVersion), request, ct).ConfigureAwait(false);
            var r = new CreateVersionResponse { StatusCode = status, Document = d };
            r.Version = ForgeEntityReader.Single<Version>(d);
            return r;
        }

        public async Task<CreateStorageResponse> CreateStorage(CreateStorageRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(CreateStorage), request, ct).ConfigureAwait(false);
            var r = new CreateStorageResponse { StatusCode = status, Document = d };
            r.Id = d.Resources.FirstOrDefault()?.Id ?? throw new JsonSerializationException("The response holds no storage.");
            return r;
        }

        public async Task<FolderResponse> PatchFolder(PatchFolderRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(PatchFolder), request, ct).ConfigureAwait(false);
            var r = new FolderResponse { StatusCode = status, Document = d };
            r.Folder = ForgeEntityReader.Single<Folder>(d);
            return r;
        }

        public async Task<CreateVersionResponse> PatchVersion(PatchVersionRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(PatchVersion), request, ct).ConfigureAwait(false);
            var r = new CreateVersionResponse { StatusCode = status, Document = d };
            r.Version = ForgeEntityReader.Single<Version>(d);
            return r;
        }

        public async Task<FolderResponse> MoveFolder(MoveFolderRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(MoveFolder), request, ct).ConfigureAwait(false);
            var r = new FolderResponse { StatusCode = status, Document = d };
            r.Folder = ForgeEntityReader.Single<Folder>(d);
            return r;
        }

        public async Task<ItemResponse> MutableMoveItem(MoveItemRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(MutableMoveItem), request, ct).ConfigureAwait(false);
            var r = new ItemResponse { StatusCode = status, Document = d };
            r.Item = ForgeEntityReader.Single<Item>(d);
            return r;
        }

        public async Task<ForgeDmResponse> ImmutableDeleteItem(ImmutableDeleteItemRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(ImmutableDeleteItem), request, ct).ConfigureAwait(false);
            return new ForgeDmResponse { StatusCode = status, Document = d };
        }

        public async Task<ForgeDmResponse> ImmutableDeleteFolder(ImmutableDeleteFolderRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(ImmutableDeleteFolder), request, ct).ConfigureAwait(false);
            return new ForgeDmResponse { StatusCode = status, Document = d };
        }

        public async Task<ItemResponse> ReserveItem(ReserveItemRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(ReserveItem), request, ct).ConfigureAwait(false);
            var r = new ItemResponse { StatusCode = status, Document = d };
            r.Item = ForgeEntityReader.Single<Item>(d);
            return r;
        }

        public async Task<ItemResponse> UnreserveItem(UnreserveItemRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(UnreserveItem), request, ct).ConfigureAwait(false);
            var r = new ItemResponse { StatusCode = status, Document = d };
            r.Item = ForgeEntityReader.Single<Item>(d);
            return r;
        }

        public async Task<ListRefsResponse> ListRefs(ListRefsRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(ListRefs), request, ct).ConfigureAwait(false);
            var r = new ListRefsResponse { StatusCode = status, Document = d };
            r.References = d.Resources.Select(ForgeEntityReader.Reference).ToList(); r.IncludedItems = ForgeEntityReader.All<Item>(d.Included.Where(i => i.Type == "items"));
            return r;
        }

        public async Task<CreateVersionResponse> CopyVersionToSameItem(CopyVersionToSameItemRequest request, CancellationToken ct = default)
        {
            var (status, d) = await _transport.SendAsync(nameof(CopyVersionToSameItem), request, ct).ConfigureAwait(false);
            var r = new CreateVersionResponse { StatusCode = status, Document = d };
            r.Version = ForgeEntityReader.Single<Version>(d);
            return r;
        }

        /// <summary>The page number in the document's "next" link (page[number]=N), if there is one.</summary>
        private static PageReference? NextPage(ApiDocument document)
        {
            var href = (string?)document.Links?["next"]?["href"] ?? (string?)document.Links?["next"];
            if (string.IsNullOrEmpty(href))
            {
                return null;
            }
            var match = Regex.Match(Uri.UnescapeDataString(href), @"page\[number\]=(\d+)");
            return match.Success ? new PageReference { Number = int.Parse(match.Groups[1].Value) } : null;
        }

        public void Dispose() => _transport.Dispose();
    }
}
