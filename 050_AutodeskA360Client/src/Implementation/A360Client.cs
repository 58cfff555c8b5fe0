namespace Autodesk.A360.Client.Implementation
{
    using Autodesk.A360.Client.Entities;
    using Autodesk.Extensions;
    using Autodesk.Http.Fluent;
    using Autodesk.Http.Fluent.Implementation;
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Client for calling AutoDesk A360 cloud REST API
    /// </summary>
    public sealed class A360Client : IA360Client
    {
        /// <summary>
        /// The underlying REST client implementation
        /// </summary>
        private readonly IFluentRestClient _client;

        /// <summary>
        /// Constructs a new instance of A360Client
        /// </summary>
        /// <param name="client">The underlying REST client instance</param>
        public A360Client(IFluentRestClient client)
        {
            // The client is stored as given, with no null check, and every call and Dispose goes
            // through it.
            _client = client;
        }

        /// <summary>
        /// Format the uri string to build up the API Uri
        /// </summary>
        public Uri BaseUri
        {
            get
            {
                var hostFragment = _client.Options.Host;
                // The trailing slash keeps the path as a directory, so relative fragments resolve
                // beneath it and do not replace its last segment. Only scheme, host and path are
                // taken from the options.
                var uri = $"{hostFragment.Scheme}://{hostFragment.Host}/{hostFragment.Path}/";
                return new Uri(uri);
            }
        }

        /// <summary>
        /// Disposes instance
        /// </summary>
        public void Dispose()
        {
            // Disposing this instance also disposes the underlying REST client, so that client
            // must not be shared with other users.
            _client.Dispose();
        }

        #region Pagination

        /// <summary>
        /// Gets results from paginated URL
        /// </summary>
        /// <typeparam name="T">The underlying JsonResponse type that is expcted</typeparam>
        /// <param name="request">The get result parameters</param>
        /// <param name="ct">Options cancellation token</param>
        /// <returns>The JSON response object</returns>
        public Task<JsonResponse<T>> GetNextPage<T>(NextPageRequest request, CancellationToken ct = default(CancellationToken))
            where T : class
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            // PageUrl is added as a relative URL on the client's base rather than as a path
            // fragment, so the paging link a response returns can be passed back unchanged.
            Check.IsNotNull(request.PageUrl, "request.PageUrl");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetNextPage))
                .GET
                .AddRelativeUrl(request.PageUrl);

            // Impersonation is passed through as given, so a paging call runs as the same user as
            // the first page only if the caller supplies the same value again.
            return builder.GetA360ResponseAsync<T>(request.Impersonation, ct);
        }

        #endregion

        #region Hub Calls

        /// <summary>
        /// Get the hubs for an owner.
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetHubsResponse>> GetHubs(GetHubsRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetHubs))
                .GET
                .AddPathFragment("hubs");

            // Filters are optional, and a null collection adds no filter query items.
            if (request.Filters != null)
            {
                foreach(var pair in request.Filters)
                {
                    // Each filter key and value must be non-blank. One bad pair throws before
                    // anything is sent.
                    Check.IsNotNullOrWhitespace(pair.Key, nameof(pair.Key));
                    Check.IsNotNullOrWhitespace(pair.Value, nameof(pair.Value));
                    // Each filter becomes a query item named filter[key]. For example, a pair
                    // ("type", "hubs") adds filter[type]=hubs.
                    builder = builder.QueryItem($"filter[{pair.Key}]", pair.Value);
                }
            }


            // The paging items are always added, whatever PageSize and PageNum hold, because there
            // is no condition around them.
            builder = builder.QueryItem("page[size]", request.PageSize)
                 .QueryItem("page[number]", request.PageNum);

            // A null Impersonation is passed on as is. The helper decides how that case is sent.
            return builder.GetA360ResponseAsync<GetHubsResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Get hubs by hub id.
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetHubResponse>> GetHub(GetHubRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            // HubId is checked only for null. An empty string still reaches the request path.
            Check.IsNotNull(request.HubId, "request.HubId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetHub))
                .GET
                .AddPathFragment("hubs")
                .AddPathFragment(request.HubId);

            return builder.GetA360ResponseAsync<GetHubResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a JSON document listing all users associated to the hub provided
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetHubMembersResponse>> GetHubMembers(GetHubMembersRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.HubId, "request.HubId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetHubMembers))
                .GET
                .AddPathFragment("hubs")
                .AddPathFragment(request.HubId)
                .AddPathFragment("members");

            return builder.GetA360ResponseAsync<GetHubMembersResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Get the projects in an hub.
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetHubProjectsResponse>> GetHubProjects(GetHubProjectsRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.HubId, "request.HubId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetHubProjects))
                .GET
                .AddPathFragment("hubs")
                .AddPathFragment(request.HubId)
                .AddPathFragment("projects")
                .QueryItem("page[size]", request.PageSize)
                .QueryItem("page[number]", request.PageNum);

            // This is the same paging pair as GetHubs, but here it is set in the chain without
            // filters.
            return builder.GetA360ResponseAsync<GetHubProjectsResponse>(request.Impersonation, ct);
        }

        #endregion

        #region Project Calls

        /// <summary>
        /// Get projects
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetProjectsResponse>> GetProjects(GetProjectsRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetProjects))
                .GET
                .AddPathFragment("projects");

            // GetProjects takes no id and no paging items, only the optional impersonation.
            return builder.GetA360ResponseAsync<GetProjectsResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Get the projects by id.
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetProjectResponse>> GetProject(GetProjectRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.ProjectId, "request.ProjectId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetProject))
                .GET
                .AddPathFragment("projects")
                .AddPathFragment(request.ProjectId);

            // This is the one lookup that uses the 2LOEval variant of the response helper. Every
            // other GET uses GetA360ResponseAsync.
            return builder.GetA360ResponseWith2LOEvalAsync<GetProjectResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a JSON document listing the hub in which the project lives
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetProjectHubResponse>> GetProjectHub(GetProjectHubRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.ProjectId, "request.ProjectId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetProjectHub))
                .GET
                .AddPathFragment("projects")
                .AddPathFragment(request.ProjectId)
                .AddPathFragment("hub");

            return builder.GetA360ResponseAsync<GetProjectHubResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Gets the hub in which the project lives
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetProjectRelationshipsHubResponse>> GetProjectRelationshipsHub(GetProjectRelationshipsHubRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.ProjectId, "request.ProjectId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetProjectRelationshipsHub))
                .GET
                .AddPathFragment("projects")
                .AddPathFragment(request.ProjectId)
                .AddPathFragment("relationships")
                .AddPathFragment("hub");

            // The path is projects/{id}/relationships/hub, which is a different route from the
            // projects/{id}/hub route used by GetProjectHub.
            return builder.GetA360ResponseAsync<GetProjectRelationshipsHubResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a JSON document listing the owning entity (hub) for the project provided
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetProjectOwnerResponse>> GetProjectOwner(GetProjectOwnerRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.ProjectId, "request.ProjectId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetProjectOwner))
                .GET
                .AddPathFragment("projects")
                .AddPathFragment(request.ProjectId)
                .AddPathFragment("owner");

            return builder.GetA360ResponseAsync<GetProjectOwnerResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a JSON document listing all users associated to the project provided
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetProjectMembersResponse>> GetProjectMembers(GetProjectMembersRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.ProjectId, "request.ProjectId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetProjectMembers))
                .GET
                .AddPathFragment("projects")
                .AddPathFragment(request.ProjectId)
                .AddPathFragment("members");

            return builder.GetA360ResponseAsync<GetProjectMembersResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Get the root directory of the project.
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetProjectRootFolderResponse>> GetProjectRootFolder(GetProjectRootFolderRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.ProjectId, "request.ProjectId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetProjectRootFolder))
                .GET
                .AddPathFragment("projects")
                .AddPathFragment(request.ProjectId)
                .AddPathFragment("rootFolder");

            return builder.GetA360ResponseAsync<GetProjectRootFolderResponse>(request.Impersonation, ct);
        }

        #endregion

        #region Folder Calls

        /// <summary>
        /// Get folder metadata from folder urn.
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetFolderResponse>> GetFolder(GetFolderRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.FolderId, "request.FolderId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetFolder))
                .GET
                .AddPathFragment("folders")
                .AddPathFragment(request.FolderId);

            return builder.GetA360ResponseAsync<GetFolderResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a JSON document listing the project for the folder provided
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetFolderProjectResponse>> GetFolderProject(GetFolderProjectRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.FolderId, "request.FolderId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetFolderProject))
                .GET
                .AddPathFragment("folders")
                .AddPathFragment(request.FolderId)
                .AddPathFragment("project");

            return builder.GetA360ResponseAsync<GetFolderProjectResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Get contents of a folder
        /// </summary>
        public Task<JsonResponse<GetFolderContentsResponse>> GetFolderContents(GetFolderContentsRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.FolderId, "request.FolderId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetFolderContents))
                .GET
                .AddPathFragment("folders")
                .AddPathFragment(request.FolderId)
                .AddPathFragment("contents");

            // No paging or filter items are sent, so the result is whatever single response the
            // service returns. Further pages are fetched with GetNextPage.
            return builder.GetA360ResponseAsync<GetFolderContentsResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a JSON document listing the parent entity (folder) for the folder provided
        /// </summary>
        public Task<JsonResponse<GetFolderParentResponse>> GetFolderParent(GetFolderParentRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.FolderId, "request.FolderId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetFolderParent))
                .GET
                .AddPathFragment("folders")
                .AddPathFragment(request.FolderId)
                .AddPathFragment("parent");

            return builder.GetA360ResponseAsync<GetFolderParentResponse>(request.Impersonation, ct);
        }

        #endregion

        #region Item Calls

        /// <summary>
        /// Get Item metadata from item urn.
        /// </summary>
        public Task<JsonResponse<GetItemResponse>> GetItem(GetItemRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.ItemId, "request.ItemId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetItem))
                .GET
                .AddPathFragment("items")
                .AddPathFragment(request.ItemId);

            return builder.GetA360ResponseAsync<GetItemResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a JSON document listing the tipVersion (tip) for the item provided
        /// </summary>
        public Task<JsonResponse<GetItemTipResponse>> GetItemTip(GetItemTipRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.ItemId, "request.ItemId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetItemTip))
                .GET
                .AddPathFragment("items")
                .AddPathFragment(request.ItemId)
                .AddPathFragment("tip");

            return builder.GetA360ResponseAsync<GetItemTipResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a JSON document containing the owning entity for the item provided
        /// </summary>
        public Task<JsonResponse<GetItemProjectResponse>> GetItemProject(GetItemProjectRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.ItemId, "request.ItemId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetItemProject))
                .GET
                .AddPathFragment("items")
                .AddPathFragment(request.ItemId)
                .AddPathFragment("project");

            return builder.GetA360ResponseAsync<GetItemProjectResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a JSON document listing all versions for an item.
        /// </summary>
        public Task<JsonResponse<GetItemVersionsResponse>> GetItemVersions(GetItemVersionsRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.ItemId, "request.ItemId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetItemVersions))
                .GET
                .AddPathFragment("items")
                .AddPathFragment(request.ItemId)
                .AddPathFragment("versions");

            // No paging items are sent here either. Further pages are fetched with GetNextPage.
            return builder.GetA360ResponseAsync<GetItemVersionsResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a JSON document listing the parent folder for the item provided
        /// </summary>
        public Task<JsonResponse<GetItemParentResponse>> GetItemParent(GetItemParentRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.ItemId, "request.ItemId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetItemParent))
                .GET
                .AddPathFragment("items")
                .AddPathFragment(request.ItemId)
                .AddPathFragment("parent");

            return builder.GetA360ResponseAsync<GetItemParentResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a JSON document listing all comments for an item. 
        /// </summary>
        public Task<JsonResponse<GetItemCommentsResponse>> GetItemComments(GetItemCommentsRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.ItemId, "request.ItemId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetItemComments))
                .GET
                .AddPathFragment("items")
                .AddPathFragment(request.ItemId)
                .AddPathFragment("comments");

            return builder.GetA360ResponseAsync<GetItemCommentsResponse>(request.Impersonation, ct);
        }

        #endregion

        #region Comment Calls

        /// <summary>
        /// Get comment metadata from comment urn
        /// </summary>
        public Task<JsonResponse<GetCommentResponse>> GetComment(GetCommentRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.CommentId, "request.CommentId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetComment))
                .GET
                .AddPathFragment("comments")
                .AddPathFragment(request.CommentId);

            return builder.GetA360ResponseAsync<GetCommentResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Return an item document object for the comment provided
        /// </summary>
        public Task<JsonResponse<GetCommentItemResponse>> GetCommentItem(GetCommentItemRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.CommentId, "request.CommentId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetCommentItem))
                .GET
                .AddPathFragment("comments")
                .AddPathFragment(request.CommentId)
                .AddPathFragment("item");

            return builder.GetA360ResponseAsync<GetCommentItemResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Return a document object describing the exact version for the comment provided
        /// </summary>
        public Task<JsonResponse<GetCommentVersionResponse>> GetCommentVersion(GetCommentVersionRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.CommentId, "request.CommentId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetCommentVersion))
                .GET
                .AddPathFragment("comments")
                .AddPathFragment(request.CommentId)
                .AddPathFragment("version");

            return builder.GetA360ResponseAsync<GetCommentVersionResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Return a people document object describing who created the comment provided
        /// </summary>
        public Task<JsonResponse<GetCommentCreatedByResponse>> GetCommentCreatedBy(GetCommentCreatedByRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.CommentId, "request.CommentId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetCommentCreatedBy))
                .GET
                .AddPathFragment("comments")
                .AddPathFragment(request.CommentId)
                .AddPathFragment("createdBy");

            return builder.GetA360ResponseAsync<GetCommentCreatedByResponse>(request.Impersonation, ct);
        }

        #endregion

        #region Version Calls

        /// <summary>
        /// Get verison metadata
        /// </summary>
        public Task<JsonResponse<GetVersionResponse>> GetVersion(GetVersionRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.VersionId, "request.VersionId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetVersion))
                .GET
                .AddPathFragment("versions")
                .AddPathFragment(request.VersionId);

            return builder.GetA360ResponseAsync<GetVersionResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a JSON document containing the owning entity for the version provided
        /// </summary>
        public Task<JsonResponse<GetVersionProjectResponse>> GetVersionProject(GetVersionProjectRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.VersionId, "request.VersionId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetVersionProject))
                .GET
                .AddPathFragment("versions")
                .AddPathFragment(request.VersionId)
                .AddPathFragment("project");

            return builder.GetA360ResponseAsync<GetVersionProjectResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Return a document object describing who created the version provided
        /// </summary>
        public Task<JsonResponse<GetVersionCreatedByResponse>> GetVersionCreatedBy(GetVersionCreatedByRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.VersionId, "request.VersionId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetVersionCreatedBy))
                .GET
                .AddPathFragment("versions")
                .AddPathFragment(request.VersionId)
                .AddPathFragment("createdBy");

            return builder.GetA360ResponseAsync<GetVersionCreatedByResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Return an item document object for the version provided
        /// </summary>
        public Task<JsonResponse<GetVersionItemResponse>> GetVersionItem(GetVersionItemRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.VersionId, "request.VersionId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetVersionItem))
                .GET
                .AddPathFragment("versions")
                .AddPathFragment(request.VersionId)
                .AddPathFragment("item");

            return builder.GetA360ResponseAsync<GetVersionItemResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// A 302 Found is the expected reply for a download, so it maps to a null exception and the
        /// call counts as a success. Every other status goes to A360ExceptionMarshaller, which
        /// decides whether it is an error. Removing this check would turn a normal download reply
        /// into a failure.
        /// </summary>
        static Task<FluentRestException> CreateExceptionIfNotRedirected(HttpResponseMessage message)
        {
            // Since we are doing 302, do not redirect. Instead treat it as a success. We must allow exceptions for > 400 though and [StatusCode != (302)]
            return message.StatusCode == HttpStatusCode.Found
                ? Task.FromResult((FluentRestException)null)
                : new A360ExceptionMarshaller().GetException(message);
        }

        /// <summary>
        /// Requests a download link for the specified version.
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<DownloadVersionResponse> DownloadVersion(DownloadVersionRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.VersionId, "request.VersionId");

            // The A360 endpoint requires a UserId, even if the token that is present has the UserId in it.
            Check.IsNotNull(request.Impersonation, "request.Impersonation");
            // The user id has to be present on the impersonation itself, so a null Impersonation
            // is rejected one check earlier.
            Check.IsNotNull(request.Impersonation.UserId, "request.Impersonation.UserId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(DownloadVersion))
                .GET
                .AddPathFragment("versions")
                .AddPathFragment(request.VersionId)
                .AddPathFragment("download")
                ;

            // Takes the overload with its own exception factory and marshaller, so the redirect is
            // kept instead of followed and its Location ends up in the result.
            return builder.GetA360ResponseAsync(request.Impersonation, CreateExceptionIfNotRedirected, new DownloadVersionResponseMarshaller(), ct);
        }

        /// <summary>
        /// Requests an export job for the specified version.
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<ExportVersionResponse>> ExportVersion(ExportVersionRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.VersionId, "request.VersionId");
            // Format is required, because it is sent as the format query item of the export call.
            Check.IsNotNull(request.Format, "request.Format");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(ExportVersion))
                .GET
                .AddPathFragment("versions")
                .AddPathFragment(request.VersionId)
                .AddPathFragment("export")
                .QueryItem("format", request.Format)
                ;

            // The response describes an export job. Its state can be read later through GetJob.
            return builder.GetA360ResponseAsync<ExportVersionResponse>(request.Impersonation, ct);
        }

        /// <summary>
        /// Returns a HTTP header share link with serialized XRefs for the version provided
        /// </summary>
        /// <param name="request">The detail of the request to send</param>
        /// <param name="ct">IO cancellation token</param>
        public Task<JsonResponse<ShareVersionResponse>> ShareVersion(ShareVersionRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.VersionId, "request.VersionId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(ShareVersion))
                .GET
                .AddPathFragment("versions")
                .AddPathFragment(request.VersionId)
                .AddPathFragment("share")
                .QueryIf(!string.IsNullOrEmpty(request.Password), "password", request.Password);

            return builder.GetA360ResponseAsync<ShareVersionResponse>(request.Impersonation, ct);
        }

        #endregion

        #region Job Calls

        /// <summary>
        /// Gets the job with the specified id.
        /// </summary>
        /// <param name="request">The parameters to pass to the request</param>
        /// <param name="ct">Options cancellation token</param>
        public Task<JsonResponse<GetJobResponse>> GetJob(GetJobRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.JobId, "request.JobId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetJob))
                .GET
                .AddPathFragment("jobs")
                .AddPathFragment(request.JobId)
                ;

            // JobId is placed in the path as given. Only null is rejected.
            return builder.GetA360ResponseAsync<GetJobResponse>(request.Impersonation, ct);
        }

        #endregion

        #region People Calls

        /// <summary>
        /// Get people metadata from person urn.
        /// </summary>
        public Task<JsonResponse<GetPersonResponse>> GetPerson(GetPersonRequest request, CancellationToken ct = default(CancellationToken))
        {
            // validate the arguments
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.PersonId, "request.PersonId");

            // Invoke the request
            var builder = _client.BuildRequest(nameof(GetPerson))
                .GET
                .AddPathFragment("people")
                .AddPathFragment(request.PersonId);

            return builder.GetA360ResponseAsync<GetPersonResponse>(request.Impersonation, ct);
        }

        #endregion

        /// <summary>
        /// Reads both headers and body of the download reply into a DownloadVersionResponse. It is
        /// only used for DownloadVersion.
        /// </summary>
        private class DownloadVersionResponseMarshaller : ErrorResponseMarshaller<DownloadVersionResponse>
        {
            protected override void MarshalHeaders(DownloadVersionResponse output, HttpResponseMessage input)
            {
                // Location is read only for a 302. Any other status the factory let through leaves
                // output.Location unset.
                if (input.StatusCode == HttpStatusCode.Found)
                {
                    // Get the redirect Location Uri
                    var redirectUrlVals = input.Headers.GetValues("Location");

                    // GetValues throws if the response has no Location header. Single throws if
                    // there is none or more than one, so the result always holds exactly one
                    // redirect target.
                    output.Location = redirectUrlVals.Single();
                }
            }

            protected override async Task MarshalAsync(DownloadVersionResponse output, HttpResponseMessage input, CancellationToken ct)
            {
                // The content is handed over as a stream and not read into memory here, so large
                // downloads are not loaded whole.
                output.Body = await input.Content.ReadAsStreamAsync().ConfigureAwait(false);

                // Marks that Body is a live, unbuffered stream that has not been read yet.
                output.IsBuffered = false;
            }
        }
    }
}
