/*
 * Wraps project-scoped REST endpoints for naming standards, folders, documents and custom
 * attribute definitions behind typed async methods. Each method builds a route on the injected
 * named HttpClient from fluent route parts, attaches a bearer token fetched from the configured
 * desktop authenticator, tags the call with a caller context, sends it, passes failures to the
 * base class's ExceptionMarshallerAsync, and deserializes the JSON body into a response type. Two
 * base-class hooks are overridden. DeserializeResponse uses Newtonsoft and turns null or malformed
 * payloads into response exceptions. ShouldIgnoreResponseMessageException marks an error whose
 * detail reports completed processing as ignorable. No state is shared between calls beyond the
 * HttpClient and the options resolved at construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.Common.Logging;
using Autodesk.Extensions.DependencyInjection;
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.Common.Exceptions;
using Autodesk.Extensions;
using Autodesk.HttpClient.Forma.Requests;
using Autodesk.HttpClient.Forma.Responses;
using Melvitia.Common.Contracts.FileSystem.Common;
using FluentHttpClient;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace Autodesk.HttpClient.Forma
{
    /// <summary>
    ///     ACC Docs client.
    /// </summary>
    public sealed class FormaClient : ClientBase
    {
        /// <summary>
        ///     The <see cref="HttpClient" /> name to be registered with through <see cref="IHttpClientBuilder" />,
        ///     retrieved via <see cref="IOptions{TOptions}" />,
        ///     and injected into this Client upon instantiation.
        /// </summary>
        public const string ClientName = "ACCDocs";

        /// <summary>
        /// Named HttpClient supplied through the binding attribute; every request in this class is
        /// built on it.
        /// </summary>
        private readonly System.Net.Http.HttpClient _httpClient;
        /// <summary>
        /// Named options resolved once in the constructor; its DesktopAuthenticator is the token
        /// source for every request.
        /// </summary>
        private readonly FormaThreeLeggedServiceConfiguration _options;

        /// <summary>
        /// Registered as transient under ClientName, so each resolution gets a fresh instance with
        /// a freshly resolved options snapshot.
        /// </summary>
        [MDAIoCComponent(
            DefaultLifeTime = DependencyRegistrationLifeTime.Transient,
            Key = ClientName,
            RegisterInterfaces = [typeof(FormaClient)])]
        public FormaClient(
            [MDAIoCClientBinding(HttpClientName = ClientName)] System.Net.Http.HttpClient httpClient,
            IOptionsMonitor<FormaThreeLeggedServiceConfiguration> optionMonitor)
            : base(optionMonitor, ClientName)
        {
            // Rejects a missing HttpClient at construction so later calls cannot fail on it.
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            // Options are read by ClientName, which matches the name passed to the base
            // constructor; a null result stops construction with an InvalidOperationException.
            _options = optionMonitor.Get(ClientName) ?? throw new System.InvalidOperationException(
                $"Unable to resolve '{nameof(FormaThreeLeggedServiceConfiguration)}'");

            // Logs the port of the client's BaseAddress, so the address must already be configured
            // on the injected client when this runs.
            Logger.Log(LogType.Information, "Instantiated Forma Client. Port: {Port}",
                _httpClient.BaseAddress.Port);
        }

        /// <summary>
        /// Issues a GET to projects/{ProjectId}/naming-standards/{NamingStandardId}; a null id
        /// becomes an empty route part instead of an exception.
        /// </summary>
        public async Task<NamingStandardRuleConfiguration> GetNamingStandardRuleAsync(
            GetNamingStandardRuleRequest request)
        {
            // the Naming Standard APIs for V1 is done via 3 leg token
            return await _httpClient.UsingRoute("projects")
                .UsingRoutePart(request.ProjectId ?? "")
                .UsingRoutePart("naming-standards")
                .UsingRoutePart(request.NamingStandardId ?? "")
                .WithOAuthBearerToken(GetAuthToken())
                .WithCallerContext("GetNamingStandardRuleAsync")
                .GetAsync()
                .OnFailureAsync(ExceptionMarshallerAsync)
                .DeserializeJsonAndWrapExceptionsAsync<NamingStandardRuleConfiguration>()
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Get V2 naming standard
        /// </summary>
        /// <param name="request">The request object containing projectId and namingStandardId of the naming standard to get.</param>
        /// <returns>A V2 naming standard object containing the specified NamingStandardId's field definitions and sequence patterns.</returns>
        public async Task<NamingStandardV2Response> GetNamingStandardV2Async(GetNamingStandardRuleRequest request, CancellationToken cancellationToken)
        {
            // Same id handling as GetNamingStandardRuleAsync, but targets the cde-naming-standards
            // route and uses SendAsync so the caller's cancellation token reaches the request.
            return await _httpClient.UsingRoute("projects")
                .UsingRoutePart(request.ProjectId ?? "")
                .UsingRoutePart("cde-naming-standards")
                .UsingRoutePart(request.NamingStandardId ?? "")
                .WithOAuthBearerToken(GetAuthToken())
                .WithCallerContext(nameof(GetNamingStandardV2Async))
                .SendAsync(HttpMethod.Get, cancellationToken)
                .OnFailureAsync(ExceptionMarshallerAsync)
                .DeserializeJsonAndWrapExceptionsAsync<NamingStandardV2Response>()
                .ConfigureAwait(false);
        }

        /// <summary>
        ///     Gets folders by folder ids
        /// </summary>
        /// <param name="request">A <see cref="GetFoldersRequest" /> containing the list of folder ids to get.</param>
        /// <returns>folders as <see cref="GetFoldersResponse{T}" />.</returns>
        public async Task<GetFoldersResponse<T>> GetFoldersByUrnsAsync<T>(GetFoldersRequest request)
        {
            // POSTs the request's serialized content to the batch-get action on folders; the
            // response's generic T lets callers choose the folder payload shape.
            return await _httpClient.UsingRoute("projects")
                .UsingRoutePart(request.projectId)
                .UsingRoutePart("folders:batch-get")
                .WithOAuthBearerToken(GetAuthToken())
                .WithContent(request.GetRequestContent())
                .WithCallerContext("GetFoldersByUrnsAsync")
                .PostAsync()
                .OnFailureAsync(ExceptionMarshallerAsync)
                .DeserializeJsonAndWrapExceptionsAsync<GetFoldersResponse<T>>()
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Calls the authenticator on every request; this class keeps no cached token.
        /// </summary>
        private string GetAuthToken() => _options.DesktopAuthenticator.GetAuthToken();

        /// <summary>
        /// Asks the service to process viewables for the documents in the request body, and reports
        /// whether the service accepted them.
        /// </summary>
        public async Task<bool> ProcessFileViewablesAsync(ProcessViewableRequest processViewableRequest)
        {
            // No deserialization step follows, because only the raw response status matters here.
            var httpResponseMessage = await _httpClient.UsingRoute("projects")
                .UsingRoutePart(processViewableRequest.ProjectId ?? "")
                .UsingRoutePart("documents:process")
                .WithOAuthBearerToken(GetAuthToken())
                .WithContent(processViewableRequest.GetRequestContent())
                .WithCallerContext("ProcessFileViewablesAsync")
                .PostAsync()
                .OnFailureAsync(ExceptionMarshallerAsync)
                .ConfigureAwait(false);

            // Only a 204 No Content counts as success. Any other status that reaches this line
            // yields false, for example a 200 or a 202.
            return httpResponseMessage.StatusCode == HttpStatusCode.NoContent;
        }

        /// <summary>
        /// Hook consulted by the base class when deciding whether a failed response should be
        /// swallowed.
        /// </summary>
        protected override bool ShouldIgnoreResponseMessageException(Exception ex)
        {
            // The property pattern matches only an AutodeskHttpResponseException with a non-null
            // Detail, so Contains never runs on null. A detail containing "PROCESSING_COMPLETE"
            // means the file was already processed, and that case is treated as ignorable.
            if (ex is AutodeskHttpResponseException { Detail: { } detail } && detail.Contains("PROCESSING_COMPLETE"))
            {
                Logger.Log(LogType.Information, "File is already processed for viewable '{Detail}'", detail);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Deserializes with Newtonsoft and reports every failure as a response exception that
        /// carries the client name, the response and the raw payload.
        /// </summary>
        protected override T DeserializeResponse<T>(string responsePayload, HttpResponseMessage responseMessage)
        {
            try
            {
                // A payload of the JSON literal null deserializes to null for reference types. It
                // is turned into a JsonException here, so the catch below reports it in the same
                // way as malformed JSON.
                var result =
                    JsonConvert.DeserializeObject<T>(responsePayload) ??
                    throw new JsonException("Deserialization returned null unexpectedly");
                return result;
            }
            catch (JsonException ex)
            {
                // Wraps the JsonException as an invalid-response exception and keeps the payload
                // for diagnosis.
                throw AutodeskExceptionBuilder.CreateResponseExceptionForInvalidResponse(
                    ClientName, responseMessage, responsePayload, ex);
            }
        }

        /// <summary>
        /// Moves the documents listed in the request body into a target folder.
        /// </summary>
        public async Task<MoveDocumentResponse> MoveDocumentsAsync(MoveDocumentRequest moveDocumentRequest)
        {
            var content = moveDocumentRequest.GetRequestContent();

            // The target folder goes in the targetFolder query parameter, while the documents go
            // in the POST body built above.
            var result = await _httpClient
                .UsingRoute("projects")
                .UsingRoutePart(moveDocumentRequest.ProjectId)
                .UsingRoutePart("documents:move")
                .WithQueryParam("targetFolder", moveDocumentRequest.TargetFolderUrn)
                .WithOAuthBearerToken(GetAuthToken())
                .WithContent(content)
                .WithCallerContext("MoveDocumentsAsync")
                .PostAsync()
                .OnFailureAsync(ExceptionMarshallerAsync)
                .DeserializeJsonAndWrapExceptionsAsync<MoveDocumentResponse>()
                .ConfigureAwait(false);

            // Returns the deserialized move result unchanged.
            return result;
        }

        /// <summary>
        /// Reads one page of a project's naming standards, using the request's limit and offset.
        /// </summary>
        public async Task<IEnumerable<NamingStandardRuleConfiguration>> GetProjectNamingStandardsAsync(GetProjectNamingStandardsRequest getProjectNamingStandardsRequest)
        {
            // Both limit and offset are always sent as query parameters. The caller pages by
            // changing the offset.
            var result = await _httpClient
                .UsingRoute("projects")
                .UsingRoutePart(getProjectNamingStandardsRequest.ProjectId)
                .UsingRoutePart("naming-standards")
                .WithQueryParam("limit", getProjectNamingStandardsRequest.Limit)
                .WithQueryParam("offset", getProjectNamingStandardsRequest.Offset)
                .WithOAuthBearerToken(GetAuthToken())
                .WithCallerContext("GetProjectNamingStandardsAsync")
                .GetAsync()
                .OnFailureAsync(ExceptionMarshallerAsync)
                .DeserializeJsonAndWrapExceptionsAsync<ProjectNamingStandardsResponse>()
                .ConfigureAwait(false);

            // Only the Results list is returned; any other fields of the page response are
            // dropped.
            return result.Results;
        }

        /// <summary>
        /// Collects every custom attribute definition on a folder by following the service's
        /// next-page links until none is left.
        /// </summary>
        public async Task<IEnumerable<FolderCustomAttributeDefinition>> GetFolderAttributesAsync(string projectId, string folderUrn)
        {
            // Both ids are checked before any request is built, because they form route parts.
            Check.IsNotNull(projectId, nameof(projectId));
            Check.IsNotNull(folderUrn, nameof(folderUrn));
            // Accumulates results across pages; it is returned even when every page is empty.
            var allResults = new List<FolderCustomAttributeDefinition>();
            // A null value marks the first iteration, which uses the route built from ids.
            Uri next = null;

            do
            {
                // The first request is composed from route parts. Later requests use the absolute
                // NextUrl from the previous page as the whole route, with a fresh token each time.
                var httpClientRequest = next == null ?
                    _httpClient
                    .UsingRoute("projects")
                    .UsingRoutePart(projectId)
                    .UsingRoutePart("folders")
                    .UsingRoutePart(folderUrn)
                    .UsingRoutePart("custom-attribute-definitions")
                    .WithOAuthBearerToken(GetAuthToken())
                    .WithCallerContext(nameof(GetFolderAttributesAsync)) :
                    _httpClient.UsingRoute(next)
                    .WithOAuthBearerToken(GetAuthToken())
                    .WithCallerContext(nameof(GetFolderAttributesAsync));

                // Failures on any page go to ExceptionMarshallerAsync, so this loop ends on the
                // first failing page without returning partial results.
                var result = await httpClientRequest
                .GetAsync()
                .OnFailureAsync(ExceptionMarshallerAsync)
                .DeserializeJsonAndWrapExceptionsAsync<GetFolderAttributesResponse>()
                .ConfigureAwait(false);

                // A page whose Results is null raises an exception instead of being treated as
                // empty.
                var currentResults = ExceptionUtils.GetNonNullOrThrow(result.Results, nameof(result.Results), nameof(GetFolderAttributesAsync));

                allResults.AddRange(currentResults);

                // A null or empty NextUrl ends the loop. With two pages, page one supplies a
                // NextUrl, page two supplies none, and allResults holds both pages' items.
                next = string.IsNullOrEmpty(result.Pagination?.NextUrl) ? null : new Uri(result.Pagination?.NextUrl);

            } while (next != null);

            return allResults;
        }

        /// <summary>
        /// Fetches constraints for several attribute definitions in one POST.
        /// </summary>
        public async Task<IEnumerable<FolderAttributeConstraintsResponse>> GetFolderAttributeConstraintsAsync(
            string projectId,
            IEnumerable<int> attributeIds)
        {
            // Null arguments are rejected before the empty check below enumerates attributeIds.
            Check.IsNotNull(projectId, nameof(projectId));
            Check.IsNotNull(attributeIds, nameof(attributeIds));

            // An empty id list returns an empty array without calling the service.
            if (!attributeIds.Any())
            {
                return Array.Empty<FolderAttributeConstraintsResponse>();
            }

            // The outer body wrapper is a JSON object with a single "attributeIds" key.
            var body = JsonConvert.SerializeObject(new { attributeIds });
            // The content is disposed when the method exits, which is after the awaited request
            // has completed.
            using var content = new StringContent(body, Encoding.UTF8, "application/json");

            // Posts to the constraints batch-get action under custom-attribute-definitions and
            // deserializes a JSON array of constraint responses.
            return await _httpClient.UsingRoute("projects")
                .UsingRoutePart(projectId)
                .UsingRoutePart("custom-attribute-definitions")
                .UsingRoutePart("constraints:batch-get")
                .WithOAuthBearerToken(GetAuthToken())
                .WithContent(content)
                .WithCallerContext(nameof(GetFolderAttributeConstraintsAsync))
                .PostAsync()
                .OnFailureAsync(ExceptionMarshallerAsync)
                .DeserializeJsonAndWrapExceptionsAsync<IEnumerable<FolderAttributeConstraintsResponse>>()
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Renames a document and batch updates its attributes in a single operation
        /// </summary>
        /// <param name="request">Request containing body payload: { "name": "...", "attributes": [ { "attributeId": 1, "value": "..." }, ... ] }, endpoint: /documents:rename </param>
        /// <returns>The renamed document as <see cref="DocumentResponse" />.</returns>
        public async Task<DocumentResponse> RenameDocumentWithAttributesAsync(RenameDocumentWithAttributesRequest request)
        {
            // Rejects a null request before its content or ProjectId is read.
            Check.IsNotNull(request, nameof(request));

            // The request builds its own body, holding the new name and the attribute updates.
            var content = request.GetRequestContent();

            // The null-forgiving operator only silences the compiler; it does not check ProjectId
            // at run time.
            return await _httpClient
                .UsingRoute("projects")
                .UsingRoutePart(request.ProjectId!)
                .UsingRoutePart("documents:rename")
                .WithOAuthBearerToken(GetAuthToken())
                .WithContent(content)
                .WithCallerContext(nameof(RenameDocumentWithAttributesAsync))
                .PostAsync()
                .OnFailureAsync(ExceptionMarshallerAsync)
                .DeserializeJsonAndWrapExceptionsAsync<DocumentResponse>()
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Gets a batch of documents from the list given
        /// </summary>
        /// <param name="request">A <see cref="BatchGetDocumentsRequest" /> containing the list of document ids to get.</param>
        /// <returns>A collection of documents as <see cref="BatchGetDocumentsResponse" />.</returns>
        public async Task<BatchGetDocumentsResponse> BatchGetDocumentsAsync(BatchGetDocumentsRequest request)
        {
            // Posts the request's document list to the documents batch-get action and returns the
            // service's batch response.
            return await _httpClient.UsingRoute("projects")
                .UsingRoutePart(request.ProjectId!)
                .UsingRoutePart("documents:batch-get")
                .WithOAuthBearerToken(GetAuthToken())
                .WithContent(request.GetRequestContent())
                .WithCallerContext(nameof(BatchGetDocumentsAsync))
                .PostAsync()
                .OnFailureAsync(ExceptionMarshallerAsync)
                .DeserializeJsonAndWrapExceptionsAsync<BatchGetDocumentsResponse>()
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Gets a batch of attributes from the list given
        /// </summary>
        /// <param name="projectId">The project id</param>
        /// <param name="attributeIds">A list of attribute ids to retrieve</param>
        /// <returns>A collection of attributes as <see cref="BatchGetAttributesResponse" />.</returns>
        public async Task<BatchGetAttributesResponse> BatchGetAttributesAsync(string projectId, IEnumerable<int> attributeIds)
        {
            // Materializes the ids once, so the count check and the serialized body see the same
            // items.
            List<int> ids = attributeIds.ToList();

            // No ids means no call; the result is a response with empty definitions and empty
            // errors.
            if (ids.Count == 0)
            {
                return new BatchGetAttributesResponse(Array.Empty<FolderCustomAttributeDefinition>(), Array.Empty<BatchGetAttributesError>());
            }

            // Produces a body of the form {"attributeIds":[1,2]} for ids 1 and 2.
            var body = JsonConvert.SerializeObject(new { attributeIds = ids });
            // Disposed at method exit, after the awaited POST has completed.
            using var content = new StringContent(body, Encoding.UTF8, "application/json");

            // Posts to the batch-get action on custom-attribute-definitions; per-id failures come
            // back in the response's error list, not as exceptions.
            return await _httpClient.UsingRoute("projects")
                .UsingRoutePart(projectId)
                .UsingRoutePart("custom-attribute-definitions:batch-get")
                .WithOAuthBearerToken(GetAuthToken())
                .WithContent(content)
                .WithCallerContext(nameof(BatchGetAttributesAsync))
                .PostAsync()
                .OnFailureAsync(ExceptionMarshallerAsync)
                .DeserializeJsonAndWrapExceptionsAsync<BatchGetAttributesResponse>()
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Searches for linked list values of a static list (MULTI_SELECT or SINGLE_SELECT) attribute.
        /// </summary>
        /// <param name="projectId">The ACC project id.</param>
        /// <param name="attributeId">The static list attribute id.</param>
        /// <param name="searchText">Optional: partial-match filter on the displayed value.</param>
        /// <param name="sort">Optional: one of "linkedListsValue", "-linkedListsValue", "linkedListsValueOrd", "-linkedListsValueOrd".</param>
        /// <param name="offset">Pagination offset.</param>
        /// <param name="limit">Pagination limit.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>The paginated list item response.</returns>
        public async Task<ListItemPageDto> SearchListItemsAsync(
            string projectId,
            int attributeId,
            string searchText,
            string sort,
            int offset,
            int limit,
            CancellationToken cancellationToken)
        {
            // The attribute id is formatted with the invariant culture so the route does not
            // depend on locale. Offset and limit are always sent. searchText and sort are added
            // through WithNonEmptyQueryParam instead of WithQueryParam. For project p1, attribute
            // 42, offset 0 and limit 50 with no search or sort, the request reaches
            // projects/p1/custom-attribute-definitions/42/items with offset=0 and limit=50. The
            // cancellation token is passed through SendAsync.
            return await _httpClient.UsingRoute("projects")
                .UsingRoutePart(projectId)
                .UsingRoutePart("custom-attribute-definitions")
                .UsingRoutePart(attributeId.ToString(CultureInfo.InvariantCulture))
                .UsingRoutePart("items")
                .WithQueryParam("offset", offset)
                .WithQueryParam("limit", limit)
                .WithNonEmptyQueryParam("searchText", searchText)
                .WithNonEmptyQueryParam("sort", sort)
                .WithOAuthBearerToken(GetAuthToken())
                .WithCallerContext(nameof(SearchListItemsAsync))
                .SendAsync(HttpMethod.Get, cancellationToken)
                .OnFailureAsync(ExceptionMarshallerAsync)
                .DeserializeJsonAndWrapExceptionsAsync<ListItemPageDto>()
                .ConfigureAwait(false);
        }
    }
}
