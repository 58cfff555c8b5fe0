using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.HttpClient.ACCDocs.Requests;
using Autodesk.HttpClient.ACCDocs.Responses;
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.Common.Exceptions;
using Melvitia.Common.Contracts.FileSystem.Common;
using FluentHttpClient;
using Newtonsoft.Json;

namespace Autodesk.HttpClient.ACCDocs
{
    /// <summary>
    /// Client to interact with the ACC Docs API
    /// </summary>
    public sealed class AccDocsClient : ClientBase
    {
        /// <summary>
        /// Named client for ACCDocs
        /// Should match GetNamedClient
        /// </summary>
        /// <remarks>
        /// This value is being checked in AutodeskExceptionBuilder .
        /// They should stay identical to avoid unexpected exceptions.
        /// </remarks>
        public const string ClientName = "ACCDocs";

        private readonly System.Net.Http.HttpClient _httpClient;
        private readonly AccDocsThreeLeggedServiceConfiguration _options;

        public AccDocsClient(IHttpClientFactory factory, Microsoft.Extensions.Options.IOptions<AccDocsThreeLeggedServiceConfiguration> options, ILogger logger)
            : base(options.Value, logger, ClientName)
        {
            _options = options.Value;
            _httpClient = factory.CreateClient(ClientName);
        }

        /// <summary>
        /// Get the naming standard rule
        /// </summary>
        public async Task<NamingStandardRuleConfiguration> GetNamingStandardRuleAsync(GetNamingStandardRuleRequest request)
        {
            // A null project or naming standard id becomes an empty route part rather than
            // stopping the call, so the request still goes out with that segment blank.
            string? projectId = request.ProjectId ?? string.Empty;
            string? namingStandardId = request.NamingStandardId ?? string.Empty;
            // The token is read once before the request is built; the other methods read it
            // inline, with the same effect.
            var accessToken = GetAuthToken();
            var response = await DeserializeJsonAndWrapExceptionsAsync<NamingStandardRuleConfiguration>(
                    _httpClient.UsingRoute("projects")
                        .UsingRoutePart(projectId)
                        .UsingRoutePart("naming-standards")
                        .UsingRoutePart(namingStandardId)
                        .WithOAuthBearerToken(accessToken)
                        .WithCallerContext("GetNamingStandardRuleAsync")
                        .GetAsync()
                        .OnFailureAsync(ExceptionMarshallerAsync))
                .ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Retrieves subfolders of ACC Document Management folders.
        /// </summary>
        /// <typeparam name="T">Type used to serialize response's 'results' property</typeparam>
        /// <param name="request">Request parameters</param>
        /// <returns>The response of the request</returns>
        public async Task<GetFoldersResponse<T>> GetFoldersByUrnsAsync<T>(GetFoldersRequest request)
        {
            var response = await DeserializeJsonAndWrapExceptionsAsync<GetFoldersResponse<T>>(
                    _httpClient
                        .UsingRoute("projects")
                        .UsingRoutePart(request.projectId)
                        .UsingRoutePart("folders:batch-get")
                        .WithOAuthBearerToken(GetAuthToken())
                        .WithContent(request.GetRequestContent())
                        .WithCallerContext("GetFoldersByUrnsAsync")
                        .PostAsync()
                        .OnFailureAsync(ExceptionMarshallerAsync))
                .ConfigureAwait(false);

            return response;
        }

        #region Private Methods

        private string GetAuthToken()
        {
            // Every request is signed with the token the configured desktop authenticator gives at
            // call time; nothing is cached here.
            return _options.DesktopAuthenticator.GetAuthToken();
        }

        #endregion

        /// <summary>
        /// Asynchronously processes views in a file
        /// </summary>
        public async Task<bool> ProcessFileViewablesAsync(ProcessViewableRequest processViewableRequest)
        {
            var response =
                await _httpClient.UsingRoute("projects")
                    .UsingRoutePart(processViewableRequest.ProjectId ?? "")
                    .UsingRoutePart("documents:process")
                    .WithOAuthBearerToken(GetAuthToken())
                    .WithContent(processViewableRequest.GetRequestContent())
                    .WithCallerContext("ProcessFileViewablesAsync")
                    .PostAsync()
                    .OnFailureAsync(ExceptionMarshallerAsync)
                    .ConfigureAwait(false);

            // Only 204 counts as success. Any other non-failure status gives false, and a failure
            // that ShouldIgnoreResponseMessageException accepts also reaches here, so false can
            // mean the file was already processed.
            return response.StatusCode == HttpStatusCode.NoContent;
        }

        /// <summary>
        /// Certain status codes might be considered uninteresting (such as 409 from ProcessViews:
        /// documents have already been processed), and the caller may not want to log an error or do other heavy-lifting in that
        /// case.
        /// Returning 'true' redefines such status code as 'expected' from the client perspective.
        /// </summary>
        protected override bool ShouldIgnoreResponseMessageException(Exception ex)
        {
            if (ex is AutodeskHttpResponseException serviceException)
            {
                // A failure whose detail text contains PROCESSING_COMPLETE is treated as expected,
                // so processing an already processed file logs at Info level rather than raising
                // an error.
                if (serviceException.Detail.Contains("PROCESSING_COMPLETE"))
                {
                    Logger.Log(LogType.Info, "File is already processed for viewable '{Detail}'", serviceException.Detail);
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc />
        protected override T DeserializeResponse<T>(
            string responsePayload,
            HttpResponseMessage responseMessage)
        {
            try
            {
                T result = JsonConvert.DeserializeObject<T>(responsePayload);

                // Just to be robust
                if (result == null)
                {
                    throw new JsonException("Deserialization returned null unexpectedly");
                }

                return result;
            }
            catch (JsonException ex)
            {
                // ClientName is passed so the exception is tagged with this client; the value must
                // stay identical to the one AutodeskExceptionBuilder checks.
                throw AutodeskExceptionBuilder.CreateResponseExceptionForInvalidResponse(ClientName, responseMessage, responsePayload, ex);
            }
        }

        /// <summary>
        /// Move a document to another folder
        /// </summary>
        public async Task<MoveDocumentResponse> MoveDocumentsAsync(MoveDocumentRequest moveDocumentRequest)
        {
            var requestContent = moveDocumentRequest.GetRequestContent();

            var response = await DeserializeJsonAndWrapExceptionsAsync<MoveDocumentResponse>(
                    _httpClient.UsingRoute("projects")
                        .UsingRoutePart(moveDocumentRequest.ProjectId)
                        .UsingRoutePart("documents:move")
                        .WithQueryParam("targetFolder", moveDocumentRequest.TargetFolderUrn)
                        .WithOAuthBearerToken(GetAuthToken())
                        .WithContent(requestContent)
                        .WithCallerContext("MoveDocumentsAsync")
                        .PostAsync()
                        .OnFailureAsync(ExceptionMarshallerAsync))
                    .ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Get the naming standard rules for an ACC Project
        /// </summary>
        public async Task<IEnumerable<NamingStandardRuleConfiguration>> GetProjectNamingStandardsAsync(GetProjectNamingStandardsRequest getProjectNamingStandardsRequest)
        {
            var response = await DeserializeJsonAndWrapExceptionsAsync<ProjectNamingStandardsResponse>(
                    _httpClient.UsingRoute("projects")
                        .UsingRoutePart(getProjectNamingStandardsRequest.ProjectId)
                        .UsingRoutePart("naming-standards")
                        .WithQueryParam("limit", getProjectNamingStandardsRequest.Limit)
                        .WithQueryParam("offset", getProjectNamingStandardsRequest.Offset)
                        .WithOAuthBearerToken(GetAuthToken())
                        .WithCallerContext("GetProjectNamingStandardsAsync")
                        .GetAsync()
                        .OnFailureAsync(ExceptionMarshallerAsync))
                .ConfigureAwait(false);

            // Only Results is returned; any paging information in the response is dropped.
            return response.Results;
        }

        /// <summary>
        /// Get attributes for a folder in ACC Docs. By default, attributes of parent folders are included in the response.
        /// </summary>
        /// <remarks>
        /// GetFolderAttributesAsync returns an error on non premium account projects.
        /// When "supportTier": "PREMIUM", the feature is only available for Autodesk Construction Cloud Premium or Autodesk Construction Cloud Ultimate.
        /// </remarks>
        /// <param name="projectId">Project id (without the 'b.' prefix)</param>
        /// <param name="folderUrn">URN of the folder</param>
        /// <returns>Folder attribute definitions on the folder</returns>
        /// <exception cref="Autodesk.HttpClient.Common.Exceptions.AutodeskHttpResponseException">Thrown when the API call returns an error</exception>
        public async Task<IEnumerable<FolderCustomAttributeDefinition>> GetFolderAttributesAsync(string projectId, string folderUrn)
        {
            // Both ids go into the first page's route, so they are checked before any request is
            // built.
            Check.IsNotNull(projectId, nameof(projectId));
            Check.IsNotNull(folderUrn, nameof(folderUrn));

            var allResults = new List<FolderCustomAttributeDefinition>();
            Uri paginationUri = null;

            do
            {
                // The first page is built from route parts; every later page follows the server's
                // NextUrl as is, so projectId and folderUrn are not re-applied and any query the
                // server put in that URL is kept.
                var requestBuilder = paginationUri == null
                    ? _httpClient
                        .UsingRoute("projects")
                        .UsingRoutePart(projectId)
                        .UsingRoutePart("folders")
                        .UsingRoutePart(folderUrn)
                        .UsingRoutePart("custom-attribute-definitions")
                    : _httpClient.UsingRoute(paginationUri);

                var response = await DeserializeJsonAndWrapExceptionsAsync<GetFolderAttributesResponse>(
                        requestBuilder
                            .WithOAuthBearerToken(GetAuthToken())
                            .WithCallerContext("GetFolderAttributesAsync")
                            .GetAsync()
                            .OnFailureAsync(ExceptionMarshallerAsync))
                    .ConfigureAwait(false);

                // A page without a Results array fails the whole call instead of returning a
                // partial list, so callers never see a truncated set of attribute definitions that
                // looks complete.
                allResults.AddRange(ExceptionUtils.GetNonNullOrThrow(response.Results, "Results", "GetFolderAttributesAsync"));
                // An empty or missing NextUrl ends the loop; a non-empty one must be an absolute
                // URI, since new Uri throws on a relative string.
                paginationUri = string.IsNullOrEmpty(response.Pagination?.NextUrl) ? null : new Uri(response.Pagination.NextUrl);

            } while (paginationUri != null);

            return allResults;
        }

        /// <summary>
        /// Batch get constraint values for folder attributes.
        /// </summary>
        /// <param name="projectId">Project Id</param>
        /// <param name="attributeIds">Collection of Ids being queried</param>
        /// <returns>Collection containing the folder attribute ids along with their constraint values</returns>
        /// <exception cref="Autodesk.HttpClient.Common.Exceptions.AutodeskHttpResponseException">Thrown when the API call returns an error</exception>
        public async Task<IEnumerable<FolderAttributeConstraintsResponse>> GetFolderAttributeConstraintsAsync(string projectId, IEnumerable<int> attributeIds)
        {
            Check.IsNotNull(projectId, nameof(projectId));
            Check.IsNotNull(attributeIds, nameof(attributeIds));

            // An empty id list returns an empty array without calling the service, so no request
            // with an empty Ids payload is ever sent.
            if (!attributeIds.Any())
            {
                return Array.Empty<FolderAttributeConstraintsResponse>();
            }

            // The anonymous type serializes as {"Ids":[...]}; for ids 3 and 7 the body is
            // {"Ids":[3,7]}. The property name is sent exactly as written here.
            var requestPayload = JsonConvert.SerializeObject(new { Ids = attributeIds });

            // The content is disposed when the method returns, which is only after the awaited
            // POST has completed.
            using var requestContent = new StringContent(requestPayload, System.Text.Encoding.UTF8, "application/json");

            var response = await DeserializeJsonAndWrapExceptionsAsync<IEnumerable<FolderAttributeConstraintsResponse>>(
                    _httpClient.UsingRoute("projects")
                        .UsingRoutePart(projectId)
                        .UsingRoutePart("custom-attribute-definitions")
                        .UsingRoutePart("constraints:batch-get")
                        .WithOAuthBearerToken(GetAuthToken())
                        .WithContent(requestContent)
                        .WithCallerContext("GetFolderAttributeConstraintsAsync")
                        .PostAsync()
                        .OnFailureAsync(ExceptionMarshallerAsync))
                .ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Rename a document
        /// </summary>
        public async Task<DocumentResponse> RenameDocumentWithAttributesAsync(RenameDocumentWithAttributesRequest request)
        {
            // Checked before GetRequestContent and the route are built, so a null request fails
            // with a clear argument error instead of a null reference.
            Check.IsNotNull(request, nameof(request));

            var requestContent = request.GetRequestContent();

            var response = await DeserializeJsonAndWrapExceptionsAsync<DocumentResponse>(
                    _httpClient.UsingRoute("projects")
                        .UsingRoutePart(request.ProjectId)
                        .UsingRoutePart("documents:rename")
                        .WithOAuthBearerToken(GetAuthToken())
                        .WithContent(requestContent)
                        .WithCallerContext("RenameDocumentWithAttributesAsync")
                        .PostAsync()
                        .OnFailureAsync(ExceptionMarshallerAsync))
                .ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Return the batch of documents provided as parameter, and their corresponding attributes
        /// </summary>
        public async Task<BatchGetDocumentsResponse> BatchGetDocumentsAsync(BatchGetDocumentsRequest request)
        {
            var response =
                await DeserializeJsonAndWrapExceptionsAsync<BatchGetDocumentsResponse>(
                        _httpClient.UsingRoute("projects")
                            .UsingRoutePart(request.ProjectId)
                            .UsingRoutePart("documents:batch-get")
                            .WithOAuthBearerToken(GetAuthToken())
                            .WithContent(request.GetRequestContent())
                            .WithCallerContext("BatchGetDocumentsAsync")
                            .PostAsync()
                            .OnFailureAsync(ExceptionMarshallerAsync))
                    .ConfigureAwait(false);

            return response;
        }
    }
}
