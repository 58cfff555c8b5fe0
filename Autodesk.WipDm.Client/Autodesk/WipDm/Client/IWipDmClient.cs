using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent;
using Autodesk.WipDm.Client.Entities;

namespace Autodesk.WipDm.Client
{
    /// <summary>
    /// Single-answer calls of the work-in-progress data service. A failure status throws
    /// <see cref="WipDmClientException"/>.
    /// </summary>
    public interface IWipDmClient : IDisposable
    {
        Task<JsonResponse<string>> CreateFileStoreUrn(CreateFileStoreUrnRequest request, CancellationToken ct = default);

        Task<JsonResponse<List<Folder>>> CreateFolders(CreateFoldersRequest request, CancellationToken ct = default);

        Task<JsonResponse<CreateVersionedFilesResponse>> CreateVersionedFiles(CreateVersionedFilesRequest request, CancellationToken ct = default);

        Task<JsonResponse<string>> GetDownloadUrl(GetDownloadUrlRequest request, CancellationToken ct = default);

        Task<JsonResponse<Folder>> GetFolder(GetFolderRequest request, CancellationToken ct = default);

        Task<JsonResponse<GetOrCreateFolderPathResponse>> GetOrCreateFolderPath(GetOrCreateFolderPathRequest request, CancellationToken ct = default);

        Task<JsonResponse<Dictionary<string, EntityVariant>>> GetEntitiesByPath(GetEntitiesByPathRequest request, CancellationToken ct = default);

        Task<JsonResponse<VersionAndLineage>> GetVersionedFile(GetVersionedFileRequest request, CancellationToken ct = default);

        Task<JsonResponse<RenameEntityResponse>> RenameEntity(RenameEntityRequest request, CancellationToken ct = default);

        Task<JsonResponse<string>> GetDesignDescription(GetDesignDescriptionRequest request, CancellationToken ct = default);

        Task<JsonResponse<List<Folder>>> GetFolderParents(GetFolderParentsRequest request, CancellationToken ct = default);

        Task<JsonResponse<SystemData>> GetSystemData(CancellationToken ct = default);
    }
}
