/*
 * Posts sync-token requests for one project to the data sync endpoints and turns the JSON replies
 * into typed response objects. Each public call builds a URL and a body from the settings. It then
 * goes through SendSyncHTTPPost or SendHTTPPost, then SendHTTPPostInternal,
 * GetHttpResponseInternal and HttpClientSendAsync. The raw body travels back up with a log context
 * holding the request ID, the target and the body. One HTTP client is shared by every call, and
 * its default headers are rewritten before each send under an async lock. Unreadable JSON is
 * logged and rethrown as ExpectedException, while a null or incomplete object is only logged and
 * then returned as it is.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.HttpClient.Contracts;
using IHttpClientFactory = Autodesk.HttpClient.Contracts.IHttpClientFactory;
using Autodesk.HttpClient.Forma.Responses;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    /// <summary>
    /// This class calls the Forma Data Sync APIs over HTTP and returns their responses.
    ///
    /// This class accepts a typed HTTP response class to deserialize the response into. In the event that the
    /// response body is empty, this class returns a null object; if it cannot be parsed, it throws. Additionally,
    /// it logs the request ID, the target and the response body in the provided logger.
    /// </summary>
    internal sealed class SyncClientApi : ISyncClientApi
    {
        /// <summary>
        /// Pairs the deserialized object with the raw response, so callers can still log with the
        /// request's context after parsing.
        /// </summary>
        private sealed class HttpTypedResponse<T>
        {
            public readonly T ResponseObject;
            public readonly HttpResponse OriginalResponse;

            public HttpTypedResponse(T responseObject, HttpResponse originalResponse)
            {
                ResponseObject = responseObject;
                OriginalResponse = originalResponse;
            }
        }

        /// <summary>
        /// Holds the raw body and the key-value pairs passed to every log call about this request.
        /// </summary>
        private sealed class HttpResponse
        {
            public readonly string ResponseBody;
            public readonly IEnumerable<KeyValuePair<string, string>> LogContextProperties;

            public HttpResponse(
                string responseBody,
                IEnumerable<KeyValuePair<string, string>> logContextProperties)
            {
                ResponseBody = responseBody;
                LogContextProperties = logContextProperties;
            }
        }

        public const string HttpPipelineName = "SyncClient";

        private readonly IHttpClient _httpClient;
        private readonly ISyncClientSettings _syncClientSettings;
        private readonly ILogger _logger;
        private readonly IAuthenticator _authenticator;
        private readonly string _projectId;
        /// <summary>
        /// Serializes header setup and sending on the shared _httpClient.
        /// </summary>
        private readonly IAsyncLock _httpClientLock;
        private readonly ISystem _system;

        /// <summary>
        /// Guards Dispose so the client is disposed at most once.
        /// </summary>
        private bool _disposed;

        public SyncClientApi(
            IHttpClientFactory httpClientFactory,
            IAuthenticator authenticator,
            ISyncClientSettings syncClientSettings,
            ISynchronizationFactory synchronizationFactory,
            ISystem system,
            ILogger logger,
            string projectId)
        {
            // Each dependency is checked before anything is stored.
            Check.IsNotNull(httpClientFactory, nameof(httpClientFactory));
            Check.IsNotNull(authenticator, nameof(authenticator));
            Check.IsNotNull(syncClientSettings, nameof(syncClientSettings));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(projectId, nameof(projectId));
            Check.IsNotNull(synchronizationFactory, nameof(synchronizationFactory));
            Check.IsNotNull(system, nameof(system));

            _disposed = false;
            _authenticator = authenticator;
            _syncClientSettings = syncClientSettings;
            _logger = logger;
            _projectId = projectId;
            _system = system;
            // The client is created once here and reused for every request this instance sends,
            // which is why its headers need the lock used in HttpClientSendAsync.
            _httpClient = httpClientFactory.CreateClient(HttpPipelineName);
            _httpClientLock = synchronizationFactory.CreateAsyncLock();
        }

        /// <summary>
        /// Returns the deserialized HTTP response from the specified URI using HTTP POST and logs
        /// responses that lack a sync token
        /// </summary>
        private async Task<HttpTypedResponse<DataSyncResponse<T>>> SendSyncHTTPPost<T>(
            string target,
            string body,
            CancellationToken cancellationToken)
        {
            // DataSyncResponse<T> is a class, so it satisfies SendHTTPPost's class constraint even
            // though T itself has no constraint.
            var result = await SendHTTPPost<DataSyncResponse<T>>(target, body, cancellationToken);
            var response = result.ResponseObject;
            // Some response class attributes are dependent on others, so make sure they're all filled in.
            // E.G. if NextSyncToken is null, Deleted/Current would be iffy (this can happen, e.g. content-type is plain text)
            if (response == null || string.IsNullOrEmpty(response.NextSyncToken))
            {
                // The response is only logged here, not rejected: callers receive the null or
                // tokenless object unchanged.
                _logger.Log(
                    LogType.Error,
                    null,
                    result.OriginalResponse.LogContextProperties,
                    null,
                    "Found invalid object while parsing response of UpdateSync");
            }

            return new HttpTypedResponse<DataSyncResponse<T>>(response, result.OriginalResponse);
        }

        /// <summary>
        /// Returns the deserialized HTTP response from the specified URI using HTTP POST and logs
        /// responses that could not be read
        /// </summary>
        private async Task<HttpTypedResponse<T>> SendHTTPPost<T>(
            string target,
            string body,
            CancellationToken cancellationToken) where T : class
        {
            var httpResponse = await SendHTTPPostInternal(target, body, cancellationToken);

            // Stays null when the body is null, and Newtonsoft also returns null for an empty
            // body, so both cases reach the null check below.
            T responseObject = null;
            if (httpResponse.ResponseBody != null)
            {
                try
                {
                    // The camelCase contract resolver maps JSON names such as nextSyncToken onto
                    // the response model's properties.
                    responseObject = JsonConvert.DeserializeObject<T>(
                        httpResponse.ResponseBody,
                        new JsonSerializerSettings
                        {
                            ContractResolver = new CamelCasePropertyNamesContractResolver()
                        });
                }
                catch (JsonException ex)
                {
                    _logger.Log(
                        LogType.Error,
                        null,
                        httpResponse.LogContextProperties,
                        ex,
                        "JsonException parsing sync HTTP response body");
                    // Rethrown as ExpectedException with the JsonException kept as the inner
                    // exception, after the body has been logged with the request context.
                    throw new ExpectedException(ex.Message, ex);
                }
            }
            // Logged but not thrown, so a null result is left for the caller to handle.
            if (responseObject == null)
            {
                _logger.Log(
                    LogType.Error,
                    null,
                    httpResponse.LogContextProperties,
                    null,
                    "Found invalid object while parsing response of UpdateSyncStatus");
            }

            return new HttpTypedResponse<T>(responseObject, httpResponse);
        }

        private async Task<HttpResponse> SendHTTPPostInternal(
            string target,
            string body,
            CancellationToken cancellationToken)
        {
            // The target may be relative or absolute, and _system.CreateUri resolves it.
            var requestUri = _system.CreateUri(target, UriKind.RelativeOrAbsolute);
            var req = new HttpRequestMessage(HttpMethod.Post, requestUri)
            {
                // Ensure that the request body isn't empty even if no parameters are given
                Content = new StringContent(body ?? "{}", Encoding.UTF8, "application/json")
            };

            return await GetHttpResponseInternal(target, req, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends an HTTP request and returns the body of the response.
        /// </summary>
        /// <returns>
        /// The string contents of the HTTP response together with its log context
        /// </returns>
        private async Task<HttpResponse> GetHttpResponseInternal(
            string target,
            HttpRequestMessage req,
            CancellationToken cancellationToken)
        {
            // A request ID is made for each call and used both as a header and in the log context,
            // so a log line can be matched to the request that was sent.
            var requestId = RequestIdFormatter.GetRequestId(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty);

            // The lock inside HttpClientSendAsync is held only until SendAsync returns, so the
            // body is read after the lock has been released.
            string responseBody =
                await (await HttpClientSendAsync(requestId, req, cancellationToken).ConfigureAwait(false))
                    .Content.ReadAsStringAsync().ConfigureAwait(false);

            return CreateHttpResponseWithLogContext(target, requestId, responseBody);
        }

        private async Task<IHttpResponseMessage> HttpClientSendAsync(
            string requestId,
            HttpRequestMessage req,
            CancellationToken cancellationToken)
        {
            // The lock covers both header setup and the send because the headers live on the
            // shared client: without it, two concurrent requests could overwrite each other's
            // token or request ID before sending.
            using (await _httpClientLock.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                SetupHttpClientForRequest(requestId);

                return await _httpClient.SendAsync(req, cancellationToken).ConfigureAwait(false);
            }
        }

        private static HttpResponse CreateHttpResponseWithLogContext(
            string target,
            string requestId,
            string responseBody)
        {
            // A null body is logged as an empty string, while the HttpResponse keeps the null, so
            // SendHTTPPost can still skip deserialization when there is no body.
            var logContextProperties = new[]
            {
                new KeyValuePair<string, string>("RequestID", requestId),
                new KeyValuePair<string, string>("Target", target),
                new KeyValuePair<string, string>("Response", responseBody ?? string.Empty)
            };

            return new HttpResponse(responseBody, logContextProperties);
        }

        private void SetupHttpClientForRequest(string requestId)
        {
            // Keeps the connection open so it can be reused across requests.
            _httpClient.DefaultRequestHeaders.ConnectionClose = false;

            // The token is fetched on every request rather than cached in this class.
            var token = _authenticator.GetOAuth2AccessToken();

            // Each header is removed before it is added because DefaultRequestHeaders.Add appends,
            // which would otherwise leave values from earlier requests alongside the new one.
            _httpClient.DefaultRequestHeaders.Remove(ForgeConstants.AuthorizationHeader);
            _httpClient.DefaultRequestHeaders.Add(
                ForgeConstants.AuthorizationHeader,
                $"Bearer {token}");

            _httpClient.DefaultRequestHeaders.Remove(ForgeConstants.RequestIdHeader);
            _httpClient.DefaultRequestHeaders.Add(
                ForgeConstants.RequestIdHeader,
                requestId);

            // The user ID header is set only when an impersonated user is configured.
            if (!string.IsNullOrEmpty(_syncClientSettings.ImpersonatedUserId))
            {
                _httpClient.DefaultRequestHeaders.Remove(ForgeConstants.UserIdHeader);
                _httpClient.DefaultRequestHeaders.Add(ForgeConstants.UserIdHeader, _syncClientSettings.ImpersonatedUserId);
            }
        }

        /// <summary>
        /// Extracts the actual Forma Account ID from the stored projectId.
        /// The projectId may be stored either as a bare GUID (legacy) or with a type prefix (e.g., "a.aBcDeF...").
        /// Forma APIs expect the bare GUID in URL paths, so we strip the prefix if present.
        /// </summary>
        private string GetProjectIdForRequests()
        {
            // Example: "a.1234" has '.' at index 1 and length 6, so "1234" is returned, while a
            // bare "1234" or the two-character "a." is returned unchanged.
            if (_projectId.Length > 2 && _projectId[1] == '.')
            {
                return _projectId.Substring(2);
            }

            return _projectId;
        }

        /// <inheritdoc/>
        public async Task<IDataSyncResponse<IFolderResponse>> GetFolderSyncResponseAsync(
            string folderSyncToken,
            CancellationToken cancellationToken)
        {
            // Each sync call strips the prefix for the URL, builds the body from the token and
            // returns ResponseObject, which can be null or lack a NextSyncToken when the reply was
            // empty or incomplete.
            var url = _syncClientSettings.GetURLTargetForFolderSync(GetProjectIdForRequests());
            var body = _syncClientSettings.GetSyncPostData(folderSyncToken);

            var response = await SendSyncHTTPPost<FolderResponse>(
                url,
                body,
                cancellationToken);
            return response.ResponseObject;
        }

        /// <inheritdoc/>
        public async Task<IDataSyncResponse<IDocumentResponse>> GetDocumentSyncResponseAsync(
            string documentSyncToken,
            CancellationToken cancellationToken)
        {
            var url = _syncClientSettings.GetURLTargetForDocSync(GetProjectIdForRequests());
            var body = _syncClientSettings.GetSyncPostData(documentSyncToken);

            var response = await SendSyncHTTPPost<DocumentResponse>(
                url,
                body,
                cancellationToken);
            return response.ResponseObject;
        }

        /// <inheritdoc/>
        public async Task<IDataSyncStatusResponse> GetSyncStatusAsync(
            string folderSyncToken,
            string documentSyncToken,
            string permissionsSyncToken,
            CancellationToken cancellationToken)
        {
            // The status request sends all three tokens in one body and goes through SendHTTPPost
            // directly, so the sync-token check in SendSyncHTTPPost does not apply to it.
            var url = _syncClientSettings.GetURLTargetForSyncStatus(GetProjectIdForRequests());
            var body =
                _syncClientSettings.GetSyncStatusPostData(folderSyncToken, documentSyncToken, permissionsSyncToken);

            var response = await SendHTTPPost<DataSyncStatusResponse>(
                url,
                body,
                cancellationToken);
            return response.ResponseObject;
        }

        /// <inheritdoc/>
        public async Task<IDataSyncResponse<IPermissionResponse>> GetFolderPermissionSyncResponseAsync(
            string permissionSyncToken,
            CancellationToken cancellationToken)
        {
            var url = _syncClientSettings.GetURLForFolderPermission(GetProjectIdForRequests());
            var body = _syncClientSettings.GetSyncPostData(permissionSyncToken);

            var response = await SendSyncHTTPPost<PermissionResponse>(
                url,
                body,
                cancellationToken);
            return response.ResponseObject;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Calls after the first do nothing.
            if (_disposed == false)
            {
                _disposed = true;
                _httpClient?.Dispose();
            }
        }
    }
}
