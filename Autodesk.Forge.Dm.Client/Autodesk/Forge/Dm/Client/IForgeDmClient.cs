using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Forge.Dm.Client.Entities.Requests;
using Autodesk.Forge.Dm.Client.Entities.Responses;

namespace Autodesk.Forge.Dm.Client
{
    /// <summary>
    /// The data-management service: hubs, projects, folders, items, versions, storage and
    /// references. A failure status throws <see cref="ForgeDmClientException"/>.
    /// </summary>
    public interface IForgeDmClient : IDisposable
    {
        Task<GetHubsResponse> GetHubs(GetHubsRequest request, CancellationToken ct = default);

        Task<GetHubProjectsResponse> GetHubProjects(GetHubProjectsRequest request, CancellationToken ct = default);

        Task<GetProjectResponse> GetHubProject(GetHubProjectRequest request, CancellationToken ct = default);

        Task<GetHubProjectTopFoldersResponse> GetHubProjectTopFolders(GetHubProjectTopFoldersRequest request, CancellationToken ct = default);

        Task<FolderResponse> GetFolder(GetFolderRequest request, CancellationToken ct = default);

        Task<GetItemResponse> GetItem(GetItemRequest request, CancellationToken ct = default);

        Task<FolderResponse> CreateFolder(CreateFolderRequest request, CancellationToken ct = default);

        Task<ItemResponse> CreateItem(CreateItemRequest request, CancellationToken ct = default);

        Task<CreateVersionResponse> CreateAnyVersion(CreateAnyVersionRequest request, CancellationToken ct = default);

        Task<CreateStorageResponse> CreateStorage(CreateStorageRequest request, CancellationToken ct = default);

        Task<FolderResponse> PatchFolder(PatchFolderRequest request, CancellationToken ct = default);

        Task<CreateVersionResponse> PatchVersion(PatchVersionRequest request, CancellationToken ct = default);

        Task<FolderResponse> MoveFolder(MoveFolderRequest request, CancellationToken ct = default);

        Task<ItemResponse> MutableMoveItem(MoveItemRequest request, CancellationToken ct = default);

        Task<ForgeDmResponse> ImmutableDeleteItem(ImmutableDeleteItemRequest request, CancellationToken ct = default);

        Task<ForgeDmResponse> ImmutableDeleteFolder(ImmutableDeleteFolderRequest request, CancellationToken ct = default);

        Task<ItemResponse> ReserveItem(ReserveItemRequest request, CancellationToken ct = default);

        Task<ItemResponse> UnreserveItem(UnreserveItemRequest request, CancellationToken ct = default);

        Task<ListRefsResponse> ListRefs(ListRefsRequest request, CancellationToken ct = default);

        Task<CreateVersionResponse> CopyVersionToSameItem(CopyVersionToSameItemRequest request, CancellationToken ct = default);
    }
}
