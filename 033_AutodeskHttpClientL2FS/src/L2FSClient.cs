/*
 * Calls the L2FS HTTP service: each public method turns a request object into one HTTP call, or a
 * series of calls for relationships, and maps the JSON reply into a public response type. Every
 * call starts from CreateCommonRequestBuilder, which adds a fresh bearer token from the configured
 * DesktopAuthenticator and the request's id header. All but GetFileSystemAndCollectionIdAsync then
 * append the collection and filesystem route segments through UsingFileSystemUrlRoute. The send
 * task is wrapped by CommonResponseAsync so failed statuses go through ExceptionMarshallerAsync,
 * and most methods hand that task to DeserializeJsonAndWrapExceptionsAsync. The only shared state
 * is the named HttpClient and the options, both fixed in the constructor.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.Common.Exceptions;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;
using Autodesk.HttpClient.L2FS.Requests;
using Autodesk.HttpClient.L2FS.Responses;
using Autodesk.Common.Logging;
using FluentHttpClient;
using Microsoft.Extensions.Options;
using JsonResponses = Autodesk.HttpClient.L2FS.JsonDeserialization.Responses;
using FolderSyncItem = Autodesk.HttpClient.L2FS.Responses.Entities.FolderSyncItem;

namespace Autodesk.HttpClient.L2FS
{
    /// <summary>
    ///     An HTTP client for the L2FS API.
    /// </summary>
    public sealed class L2FSClient : ClientBase, IL2FSClient
    {
        /// <summary>
        /// Sent as returnContent=true by both rename PATCH calls, whose replies are then
        /// deserialized as a SyncItem.
        /// </summary>
        private const string ReturnContentQueryParam = "returnContent";
        private const string ReturnContentValue = "true";
        /// <summary>
        /// Created once in the constructor from IHttpClientFactory under ClientName, so it carries
        /// whatever configuration is registered for that name.
        /// </summary>
        private readonly System.Net.Http.HttpClient _httpClient;
        private readonly IHttpClientL2FSFactory l2FSFactory;
        public const string ClientName = "L2FS";
        private readonly L2FSThreeLeggedServiceConfiguration options;
        /// <summary>
        /// Same value as ClientName; the explicit interface member below exposes this static value
        /// through IL2FSClient.
        /// </summary>
        public static string AnalyticsId { get; } = ClientName;

        string IL2FSClient.AnalyticsId => AnalyticsId;

        /// <summary>
        /// The same options value goes to the base class, together with ClientName, and is kept
        /// here for GetAuthToken.
        /// </summary>
        public L2FSClient(IHttpClientFactory factory, IOptions<L2FSThreeLeggedServiceConfiguration> options, IHttpClientL2FSFactory l2FSFactory, ILogger logger)
            : base(options.Value, logger, ClientName)
        {
            this.options = options.Value;
            this.l2FSFactory = l2FSFactory;
            _httpClient = factory.CreateClient(ClientName);
        }

        /// <summary>
        /// The appendix "sync" makes the last segment "{fileSystemId}:sync" rather than adding a
        /// new segment; the reply may be gzip-encoded, as the Accept-Encoding header allows.
        /// </summary>
        public async Task<SyncFileSystemResponse> SyncFileSystemAsync(SyncFileSystemRequest request, CancellationToken cancellationToken)
        {
            var content = request.GetRequestContent();
            // The task is not awaited here; a transport error or a failed status surfaces only
            // when the deserializer awaits it.
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request, "sync")
                    .WithGzipAcceptEncodingHeader()
                    .WithContent(content)
                    .SendAsync(HttpMethod.Post, cancellationToken));

            JsonResponses.SyncFileSystemResponse jsonResponse = await DeserializeJsonAndWrapExceptionsAsync<JsonResponses.SyncFileSystemResponse>(taskResponseMessage).ConfigureAwait(false);
            return new SyncFileSystemResponse(jsonResponse);
        }

        /// <summary>
        /// POSTs to .../filesystems/{id}/folders and wraps the returned SyncItem in a
        /// FolderSyncItem before building the response.
        /// </summary>
        public async Task<CreateFolderResponse> CreateFolderAsync(CreateFolderRequest request, CancellationToken cancellationToken)
        {
            var content = request.GetRequestContent();
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .UsingRoutePart("folders")
                    .WithJsonAcceptHeader()
                    .WithContent(content)
                    .SendAsync(HttpMethod.Post, cancellationToken));

            SyncItem createFolderResponse = await DeserializeJsonAndWrapExceptionsAsync<SyncItem>(taskResponseMessage).ConfigureAwait(false);

            return new CreateFolderResponse(new FolderSyncItem(createFolderResponse));
        }

        /// <summary>
        /// Unlike the other calls, this awaits the raw response so the status code can choose the
        /// result shape; failed statuses have already been thrown by CommonResponseAsync.
        /// </summary>
        public async Task<IMoveFolderResponse> MoveFolderAsync(IMoveFolderRequest request, CancellationToken cancellationToken)
        {
            var content = request.GetRequestContent();
            System.Net.Http.HttpResponseMessage responseMessage = await CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .UsingRouteParts("folders", $"{request.FolderId}:move")
                    .WithContent(content)
                    .WithJsonAcceptHeader()
                    .SendAsync(HttpMethod.Post, cancellationToken)).ConfigureAwait(false);
            // 202 Accepted: the body is not read, and the response comes from the request via the
            // factory.
            if (responseMessage.StatusCode == HttpStatusCode.Accepted)
            {
                return l2FSFactory.CreateMoveFolderResponse(request);
            }

            // 200 OK: the body holds the moved folder as a SyncItem.
            if (responseMessage.StatusCode == HttpStatusCode.OK)
            {
                // Task.FromResult re-wraps the message already received so the shared deserializer
                // can be reused; GetNonNullOrThrow throws if the body deserialized to null.
                var syncItem = new FolderSyncItem((await DeserializeJsonAndWrapExceptionsAsync<SyncItem>(Task.FromResult(responseMessage)).ConfigureAwait(false)).GetNonNullOrThrow("syncItem", nameof(MoveFolderAsync)));
                return l2FSFactory.CreateMoveFolderResponse(syncItem);
            }

            // Reached for any status that passed CommonResponseAsync but is neither 202 nor 200,
            // for example 204; the exception is built and then thrown here.
            throw await BuildUnhandledStatusCodeExceptionAsync(responseMessage);
        }

        /// <summary>
        /// PATCHes .../folders/{FolderId}?returnContent=true, so the updated folder can be read
        /// back from the reply.
        /// </summary>
        public async Task<RenameFolderResponse> RenameFolderAsync(RenameFolderRequest request, CancellationToken cancellationToken)
        {
            var content = request.GetRequestContent();
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .UsingRouteParts("folders", $"{request.FolderId}")
                    .WithQueryParam(ReturnContentQueryParam, ReturnContentValue)
                    .WithJsonAcceptHeader()
                    .WithContent(content)
                    .PatchAsync(cancellationToken));

            SyncItem renameFolderResponse = await DeserializeJsonAndWrapExceptionsAsync<SyncItem>(taskResponseMessage).ConfigureAwait(false);
            return new RenameFolderResponse(renameFolderResponse);
        }

        /// <summary>
        /// GETs .../items, passing the ids as one itemIds query value built by the request, and
        /// returns only the Items list of the JSON reply.
        /// </summary>
        public async Task<RetrieveItemsByIdResponse> RetrieveItemsByIdAsync(RetrieveItemsByIdRequest request, CancellationToken cancellationToken)
        {
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .UsingRoutePart("items")
                    .WithQueryParam("itemIds", request.ItemIdListString)
                    .WithJsonAcceptHeader()
                    .SendAsync(HttpMethod.Get, cancellationToken));

            var retrieveItemsByIdResponse = await DeserializeJsonAndWrapExceptionsAsync<JsonResponses.RetrieveItemsByIdResponse>(taskResponseMessage).ConfigureAwait(false);
            return new RetrieveItemsByIdResponse(retrieveItemsByIdResponse.Items);
        }

        /// <summary>
        /// Same pattern as RenameFolderAsync but under the files segment.
        /// </summary>
        public async Task<RenameFileResponse> RenameFileAsync(RenameFileRequest request, CancellationToken cancellationToken)
        {
            var content = request.GetRequestContent();
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .UsingRouteParts("files", $"{request.FileId}")
                    .WithQueryParam(ReturnContentQueryParam, ReturnContentValue)
                    .WithJsonAcceptHeader()
                    .WithContent(content)
                    .PatchAsync(cancellationToken));

            SyncItem renameFileResponse = await DeserializeJsonAndWrapExceptionsAsync<SyncItem>(taskResponseMessage).ConfigureAwait(false);
            return new RenameFileResponse(renameFileResponse);
        }

        /// <summary>
        /// The ":move" suffix is joined to the file id in one segment, for example "abc:move", and
        /// the body carries the move details from the request.
        /// </summary>
        public async Task<MoveFileResponse> MoveFileAsync(MoveFileRequest request, CancellationToken cancellationToken)
        {
            var content = request.GetRequestContent();
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .UsingRouteParts("files", $"{request.FileId}:move")
                    .WithJsonAcceptHeader()
                    .WithContent(content)
                    .SendAsync(HttpMethod.Post, cancellationToken));

            SyncItem moveFileResponse = await DeserializeJsonAndWrapExceptionsAsync<SyncItem>(taskResponseMessage).ConfigureAwait(false);
            return new MoveFileResponse(moveFileResponse);
        }

        /// <summary>
        /// Awaiting the task only surfaces errors; the reply body is never read or returned.
        /// </summary>
        public async Task DeleteFileAsync(DeleteFileRequest request, CancellationToken cancellationToken)
        {
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .UsingRouteParts("files", $"{request.FileId}")
                    .WithJsonAcceptHeader()
                    .SendAsync(HttpMethod.Delete, cancellationToken));

            await taskResponseMessage.ConfigureAwait(false);
        }

        /// <summary>
        /// Same as DeleteFileAsync but targets .../folders/{FolderId}.
        /// </summary>
        public async Task DeleteFolderAsync(DeleteFolderRequest request, CancellationToken cancellationToken)
        {
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .UsingRouteParts("folders", $"{request.FolderId}")
                    .WithJsonAcceptHeader()
                    .SendAsync(HttpMethod.Delete, cancellationToken));

            await taskResponseMessage.ConfigureAwait(false);
        }

        /// <summary>
        /// EscapeDataString keeps the version id a single route segment, so "a/b" becomes "a%2Fb";
        /// a null id becomes an empty segment.
        /// </summary>
        public async Task<GetDownloadUrlResponse> GetDownloadUrlAsync(GetDownloadUrlRequest request, CancellationToken cancellationToken)
        {
            string escapedVersionId = System.Uri.EscapeDataString(request.VersionId ?? "");
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .UsingRouteParts("files", $"{request.FileId}", "versions", $"{escapedVersionId}", "blob")
                    .WithJsonAcceptHeader()
                    .SendAsync(HttpMethod.Get, cancellationToken));

            JsonResponses.GetDownloadUrlResponse response = await DeserializeJsonAndWrapExceptionsAsync<JsonResponses.GetDownloadUrlResponse>(taskResponseMessage).ConfigureAwait(false);
            return new GetDownloadUrlResponse(response);
        }

        /// <summary>
        /// "files:start-upload" is one route segment appended after the filesystem id, not a files
        /// segment plus an action.
        /// </summary>
        public async Task<StartUploadFileResponse> StartUploadFileAsync(StartUploadFileRequestBase request, CancellationToken cancellationToken)
        {
            var content = request.GetRequestContent();
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .UsingRoutePart("files:start-upload")
                    .WithJsonAcceptHeader()
                    .WithContent(content)
                    .SendAsync(HttpMethod.Post, cancellationToken));

            JsonResponses.StartUploadFileResponse response = await DeserializeJsonAndWrapExceptionsAsync<JsonResponses.StartUploadFileResponse>(taskResponseMessage).ConfigureAwait(false);
            return new StartUploadFileResponse(response);
        }

        /// <summary>
        /// Posts the completion body and reads the resulting item back as a SyncItem.
        /// </summary>
        public async Task<CompleteUploadFileResponse> CompleteUploadFileAsync(CompleteUploadFileRequestBase request, CancellationToken cancellationToken)
        {
            var content = request.GetRequestContent();
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .UsingRoutePart("files:complete-upload")
                    .WithJsonAcceptHeader()
                    .WithContent(content)
                    .SendAsync(HttpMethod.Post, cancellationToken));

            SyncItem response = await DeserializeJsonAndWrapExceptionsAsync<SyncItem>(taskResponseMessage).ConfigureAwait(false);
            return new CompleteUploadFileResponse(response);
        }

        /// <summary>
        /// The reply is awaited for errors only and then discarded.
        /// </summary>
        public async Task CreateRelationshipsAsync(CreateRelationshipsRequest request, CancellationToken cancellationToken)
        {
            var content = request.GetRequestContent();
            await CommonResponseAsync(CreateCommonRequestBuilder(request)
                .UsingFileSystemUrlRoute(request)
                .UsingRoutePart("relationships")
                .WithJsonAcceptHeader()
                .WithContent(content)
                .SendAsync(HttpMethod.Post, cancellationToken)).ConfigureAwait(false);
        }

        /// <summary>
        /// The version id is escaped the same way as in GetDownloadUrlAsync; the reply is read as a
        /// single FileVersionItem.
        /// </summary>
        public async Task<RetrieveAFileVersionResponse> RetrieveAFileVersionAsync(RetrieveAFileVersionRequest request, CancellationToken cancellationToken)
        {
            string escapedVersionId = System.Uri.EscapeDataString(request.VersionId ?? "");
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .UsingRouteParts("files", $"{request.FileId}", "versions", $"{escapedVersionId}")
                    .WithJsonAcceptHeader()
                    .SendAsync(HttpMethod.Get, cancellationToken));
            
            FileVersionItem retrieveAFileVersionResponse = await DeserializeJsonAndWrapExceptionsAsync<FileVersionItem>(taskResponseMessage).ConfigureAwait(false);
            return new RetrieveAFileVersionResponse(retrieveAFileVersionResponse);
        }

        /// <summary>
        /// Retrieves all <see cref="Responses.Entities.RelationshipItem"/>s from all pages of a GetRelationshipsResponse.
        /// </summary>
        /// <param name="request">The request to retrieve <see cref="Responses.Entities.RelationshipItem"/>s for.</param>
        /// <param name="cancellationToken">The token to cancel the operation.</param>
        /// <returns>A <see cref="GetRelationshipsResponse"/>. All of the relationship items are contained in 
        /// <see cref="GetRelationshipsResponse.RelationshipItems"/>.</returns>
        /// <exception cref="AutodeskHttpResponseException">Failed to retrieve relationships.</exception>
        public async Task<GetRelationshipsResponse> GetRelationshipsAsync(GetRelationshipsRequest request, CancellationToken cancellationToken)
        {
            // First page: no cursor query parameter is sent.
            JsonResponses.GetRelationshipsResponse jsonResponse = await GetRelationshipsAsync(request, null, cancellationToken).ConfigureAwait(false);

            // A null cursor on the first page means everything fit in one page and the loop is
            // skipped.
            string cursor = jsonResponse.Pagination.Cursor;
            var relationshipItems = jsonResponse.Items;
            // If the cursor is not null, then there are more pages that need to be retrieved, keep requesting the next page.
            while (cursor is not null)
            {
                // Each later request repeats the same itemIds and adds the cursor returned by the
                // previous page.
                JsonResponses.GetRelationshipsResponse pageResponse = await GetRelationshipsAsync(request, cursor, cancellationToken).ConfigureAwait(false);
                // If the cursor is set, however the contents returned were empty, we have already received the last page of item relationships.
                if (!pageResponse.Items.Any())
                {
                    // An empty page ends paging even though its cursor was non-null.
                    break;
                }
                
                // Concat is lazy, so this chains sequences instead of copying; for example, pages
                // of 50, 50 and 20 items yield 120 items when the result is enumerated.
                relationshipItems = relationshipItems.Concat(pageResponse.Items);
                cursor = pageResponse.Pagination.Cursor;
            };

            // All relationship items have been combined, they can be returned as the response.
            return new GetRelationshipsResponse(relationshipItems);
        }

        /// <summary>
        /// Fetches one page; the public overload calls this first with a null cursor and then with
        /// each returned cursor.
        /// </summary>
        private async Task<JsonResponses.GetRelationshipsResponse> GetRelationshipsAsync(GetRelationshipsRequest request, string cursor, CancellationToken cancellationToken)
        {
            var builder = CreateCommonRequestBuilder(request)
                .UsingFileSystemUrlRoute(request)
                .UsingRoutePart("relationships")
                .WithQueryParam("itemIds", request.ItemIdListString)
                .WithJsonAcceptHeader();
            // Only pages after the first get a cursor query parameter.
            if (cursor is not null) builder.WithQueryParam("cursor", cursor);
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                builder.SendAsync(HttpMethod.Get, cancellationToken));
            
            return await DeserializeJsonAndWrapExceptionsAsync<JsonResponses.GetRelationshipsResponse>(taskResponseMessage).ConfigureAwait(false);
        }

        /// <summary>
        /// Routes by item id alone, as items/{id}/filesystems, without the collection and
        /// filesystem prefix; the id is escaped so it stays one segment.
        /// </summary>
        public async Task<GetFileSystemAndCollectionIdResponse> GetFileSystemAndCollectionIdAsync(GetFileSystemAndCollectionIdRequest request, CancellationToken cancellationToken)
        {
            string escapedItemId = System.Uri.EscapeDataString(request.ItemId ?? "");
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingRouteParts("items", escapedItemId, "filesystems")
                    .WithJsonAcceptHeader()
                    .SendAsync(HttpMethod.Get, cancellationToken));

            JsonResponses.GetFileSystemAndCollectionIdResponse getFileSystemAndCollectionIdResponse = await DeserializeJsonAndWrapExceptionsAsync<JsonResponses.GetFileSystemAndCollectionIdResponse>(taskResponseMessage).ConfigureAwait(false);
            return new GetFileSystemAndCollectionIdResponse(getFileSystemAndCollectionIdResponse);
        }
        
        /// <summary>
        /// GETs .../filesystems/{id}/permissions under the request's collection.
        /// </summary>
        public async Task<RetrieveFileSystemPermissionsResponse> RetrieveFileSystemPermissionsAsync(RetrieveFileSystemPermissionsRequest request, CancellationToken cancellationToken)
        {
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(CreateCommonRequestBuilder(request)
                .UsingFileSystemUrlRoute(request)
                .UsingRoutePart("permissions")
                .WithJsonAcceptHeader()
                .SendAsync(HttpMethod.Get, cancellationToken));

            JsonResponses.RetrieveFileSystemPermissionsResponse retrieveFileSystemPermissionsResponse = await DeserializeJsonAndWrapExceptionsAsync<JsonResponses.RetrieveFileSystemPermissionsResponse>(taskResponseMessage).ConfigureAwait(false);
            return new RetrieveFileSystemPermissionsResponse(retrieveFileSystemPermissionsResponse);
        }

        /// <summary>
        /// No extra route part is added: the filesystem route itself is the resource being read.
        /// </summary>
        public async Task<RetrieveFileSystemResponse> RetrieveFileSystemAsync(RetrieveFileSystemRequest request, CancellationToken cancellationToken)
        {
            Task<System.Net.Http.HttpResponseMessage> taskResponseMessage = CommonResponseAsync(
                CreateCommonRequestBuilder(request)
                    .UsingFileSystemUrlRoute(request)
                    .WithJsonAcceptHeader()
                    .SendAsync(HttpMethod.Get, cancellationToken));

            JsonResponses.RetrieveFileSystemResponse getFileSystemResponse = await DeserializeJsonAndWrapExceptionsAsync<JsonResponses.RetrieveFileSystemResponse>(taskResponseMessage).ConfigureAwait(false);
            return new RetrieveFileSystemResponse(getFileSystemResponse);
        }

        /// <summary>
        /// Builds, but does not throw, the exception for a status MoveFolderAsync does not handle;
        /// the caller throws it.
        /// </summary>
        private async Task<Exception> BuildUnhandledStatusCodeExceptionAsync(System.Net.Http.HttpResponseMessage response)
        {
            // The body is read as text so the error content is kept in the exception.
            string errorResponseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // RequestUri is null when the response has no request message attached.
            var exception = new AutodeskHttpResponseException(ClientName, response.RequestMessage?.RequestUri, errorResponseContent, response.StatusCode, $"Unhandled HTTP Status Code.", 
                $"Error-handling for {response.StatusCode} has not been implemented.");

            // The base class's CreateWrappedException receives both the exception and the
            // response.
            return CreateWrappedException(exception, response);
        }

        /// <summary>
        /// Called each time a request builder is created, so every call asks the authenticator for
        /// its current token.
        /// </summary>
        private string GetAuthToken() => options.DesktopAuthenticator.GetAuthToken();

        /// <summary>
        /// UsingRoute("") starts from the named client's base address; the route parts added later
        /// by each method are appended after it.
        /// </summary>
        private RestRequestBuilder CreateCommonRequestBuilder(IL2FSRequest request) =>
            _httpClient.UsingRoute("").WithOAuthBearerToken(GetAuthToken()).WithRequestIdHeader(request.RequestId).WithCallerContext(nameof(CreateCommonRequestBuilder));

        /// <summary>
        ///     Returns an <see cref="HttpResponseMessage" /> for successful HTTP responses, and throws an exception for
        ///     unsuccessful HTTP responses.
        /// </summary>
        /// <param name="taskResponseMessage">Task of the HTTP response.</param>
        /// <returns>
        ///     HttpResponseMessage for the request.
        /// </returns>
        private Task<System.Net.Http.HttpResponseMessage> CommonResponseAsync(Task<System.Net.Http.HttpResponseMessage> taskResponseMessage) =>
            taskResponseMessage.OnFailureAsync(ExceptionMarshallerAsync);
    }
}
