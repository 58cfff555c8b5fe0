using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent;
using Autodesk.WipDm.Client.Entities;

namespace Autodesk.WipDm.Client
{
    /// <summary>
    /// Calls whose answers may come in pages; each returns all pages joined. A failure status
    /// throws <see cref="WipDmClientException"/>.
    /// </summary>
    public interface IWipDmPagingClient : IDisposable
    {
        Task CreateRelationships(CreateRelationshipsRequest request, CancellationToken ct = default);

        Task DeleteFolders(DeleteFoldersRequest request, CancellationToken ct = default);

        Task DeleteLineages(DeleteLineagesRequest request, CancellationToken ct = default);

        Task<GetEntitiesResponse> GetEntities(GetEntitiesRequest request, CancellationToken ct = default);

        Task<Dictionary<string, EntityVariant>> GetEntitiesByPath(GetEntitiesByPathRequest request, CancellationToken ct = default);

        Task<FolderContents> QueryFolderContents(QueryFolderContentsRequest request, CancellationToken ct = default);

        Task<FolderContents> GetFolderContents(GetFolderContentsRequest request, CancellationToken ct = default);

        Task<RelationshipQueryResults> QueryRelationships(QueryRelationshipsRequest request, CancellationToken ct = default);

        Task<MoveObjectsResponse> MoveObjects(MoveObjectsRequest request, CancellationToken ct = default);

        Task<List<MovedFolder>> MoveFolders(MoveFoldersRequest request, CancellationToken ct = default);
    }
}
