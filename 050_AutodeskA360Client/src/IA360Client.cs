/*
 * Contract for an asynchronous client over hubs, projects, folders, items, versions, comments,
 * jobs and people. Each call takes one request object and an optional CancellationToken and
 * returns a Task. Every result except the download comes wrapped in JsonResponse around a typed
 * document. The interface extends IDisposable, so a using block can own a client.
 */
using Autodesk.A360.Client.Entities;
using Autodesk.Http.Fluent;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.A360.Client
{
    public interface IA360Client : IDisposable
    {
        Uri BaseUri { get; }
        /// <summary>
        /// Generic call taking a NextPageRequest; T must be a reference type and sets the
        /// JsonResponse payload type, for example GetHubsResponse, whose links type is PageLinks.
        /// </summary>
        Task<JsonResponse<T>> GetNextPage<T>(NextPageRequest request, CancellationToken ct = default(CancellationToken)) where T : class;

        /// <summary>
        /// Hub calls: GetHubs and GetHub pair PageLinks with a Person list, and GetHubMembers
        /// returns a Person list.
        /// </summary>
        Task<JsonResponse<GetHubsResponse>> GetHubs(GetHubsRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetHubResponse>> GetHub(GetHubRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetHubMembersResponse>> GetHubMembers(GetHubMembersRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetHubProjectsResponse>> GetHubProjects(GetHubProjectsRequest request, CancellationToken ct = default(CancellationToken));
        /// <summary>
        /// Project calls; GetProjectOwner returns a single Person yet with PageLinks, and
        /// GetProjectRelationshipsHub returns a ResourceIdentifier instead of a Hub.
        /// </summary>
        Task<JsonResponse<GetProjectsResponse>> GetProjects(GetProjectsRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetProjectResponse>> GetProject(GetProjectRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetProjectHubResponse>> GetProjectHub(GetProjectHubRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetProjectRelationshipsHubResponse>> GetProjectRelationshipsHub(GetProjectRelationshipsHubRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetProjectOwnerResponse>> GetProjectOwner(GetProjectOwnerRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetProjectMembersResponse>> GetProjectMembers(GetProjectMembersRequest request, CancellationToken ct = default(CancellationToken));
        /// <summary>
        /// Folder calls; GetFolderContents yields FoldersAndItems, which its converter fills from
        /// the mixed "folders" and "items" array.
        /// </summary>
        Task<JsonResponse<GetProjectRootFolderResponse>> GetProjectRootFolder(GetProjectRootFolderRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetFolderResponse>> GetFolder(GetFolderRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetFolderProjectResponse>> GetFolderProject(GetFolderProjectRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetFolderContentsResponse>> GetFolderContents(GetFolderContentsRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetFolderParentResponse>> GetFolderParent(GetFolderParentRequest request, CancellationToken ct = default(CancellationToken));
        /// <summary>
        /// Item calls; GetItemTip returns one Version while GetItemVersions returns a list, both
        /// with PageLinks.
        /// </summary>
        Task<JsonResponse<GetItemResponse>> GetItem(GetItemRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetItemTipResponse>> GetItemTip(GetItemTipRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetItemProjectResponse>> GetItemProject(GetItemProjectRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetItemVersionsResponse>> GetItemVersions(GetItemVersionsRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetItemParentResponse>> GetItemParent(GetItemParentRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetItemCommentsResponse>> GetItemComments(GetItemCommentsRequest request, CancellationToken ct = default(CancellationToken));
        /// <summary>
        /// Version lookups: GetVersion, GetVersionProject, GetVersionCreatedBy and GetVersionItem
        /// each take a request with Impersonation and VersionId.
        /// </summary>
        Task<JsonResponse<GetVersionResponse>> GetVersion(GetVersionRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetVersionProjectResponse>> GetVersionProject(GetVersionProjectRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetVersionCreatedByResponse>> GetVersionCreatedBy(GetVersionCreatedByRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetVersionItemResponse>> GetVersionItem(GetVersionItemRequest request, CancellationToken ct = default(CancellationToken));
        /// <summary>
        /// Returns DownloadVersionResponse directly, not inside JsonResponse; that response extends
        /// StreamResponse and adds a Location field.
        /// </summary>
        Task<DownloadVersionResponse> DownloadVersion(DownloadVersionRequest request, CancellationToken ct = default(CancellationToken));
        /// <summary>
        /// The ExportVersion and GetJob results both bind ApiDocument to Job and SelfLinks.
        /// </summary>
        Task<JsonResponse<ExportVersionResponse>> ExportVersion(ExportVersionRequest request, CancellationToken ct = default(CancellationToken));
        /// <summary>
        /// The share result keeps only the "meta.link" string; the request also carries a Password.
        /// </summary>
        Task<JsonResponse<ShareVersionResponse>> ShareVersion(ShareVersionRequest request, CancellationToken ct = default(CancellationToken));
        /// <summary>
        /// Comment calls; GetCommentItem returns PersonsAndVersions alongside the Item, and the
        /// others return a Person list or nothing extra.
        /// </summary>
        Task<JsonResponse<GetCommentResponse>> GetComment(GetCommentRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetCommentItemResponse>> GetCommentItem(GetCommentItemRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetCommentVersionResponse>> GetCommentVersion(GetCommentVersionRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetCommentCreatedByResponse>> GetCommentCreatedBy(GetCommentCreatedByRequest request, CancellationToken ct = default(CancellationToken));
        Task<JsonResponse<GetJobResponse>> GetJob(GetJobRequest request, CancellationToken ct = default(CancellationToken));
        /// <summary>
        /// GetPerson returns a Person with SelfLinks and no third type argument.
        /// </summary>
        Task<JsonResponse<GetPersonResponse>> GetPerson(GetPersonRequest request, CancellationToken ct = default(CancellationToken));
    }
}
