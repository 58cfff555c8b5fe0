/*
 * Calls the OSS service through a fluent REST client to get signed S3 download and upload URLs and
 * object details. Each public method builds a request from a named operation and attaches the
 * request's id as the x-request-id header, its timeout, and an OssServiceApiExceptionMarshaller
 * that turns failed responses into OssServiceApiException. It then sends the request through
 * TryWithExceptionHandling. That wrapper turns a client-side TimeoutException into an
 * OssServiceApiException carrying a synthetic 408 response, so callers see one exception type for
 * service errors and for timeouts.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.FileTransfer.Client.OssService.Requests;
using Autodesk.FileTransfer.Client.OssService.Responses;
using Autodesk.Http;
using Autodesk.Http.Fluent;
using Autodesk.Http.Fluent.Implementation;
using System.Net.Http;
using System.Net;
using System.Diagnostics.CodeAnalysis;

namespace Autodesk.FileTransfer.Client.OssService
{
    /// <summary>
    /// Implementation of the OssService API
    /// </summary>
    internal sealed class OssServiceApi : IOssServiceApi
    {
        #region vars

        /// <summary>
        /// Fluent REST client from the factory. Every request here is built from it, and its
        /// Options.Host also labels timeout exceptions.
        /// </summary>
        private readonly IFluentRestClient _client;
        #endregion 

        #region constructor

        /// <summary>
        /// Api for oss service
        /// </summary>
        /// <param name="client"></param>
        public OssServiceApi(IFluentRestClient client)
        {
            // Not null-checked, so a null client fails only when the first request is built.
            _client = client;
        }

        /// <summary>
        /// GetSignedS3DownloadUrl
        /// </summary>
        /// <param name="request">The getSignedS3DownloadUrl request.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>JsonResponse{GetSignedS3DownloadUrlResponse}.</returns>
        public async Task<JsonResponse<GetSignedS3DownloadUrlResponse>> GetSignedS3DownloadUrl(
            GetSignedS3DownloadUrlRequest request,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Always asks for a CDN-served URL. The request is only described here; nothing is
            // sent until GetResponseAsync runs inside the wrapper.
            var downloadRequest = _client.BuildRequest("GetSignedS3DownloadUrl")
                .GET
                .QueryItem("useCdn", "true")
                .SendingNoBody
                .WithExceptionOnFailure(new OssServiceApiExceptionMarshaller())
                .WithHeader("x-request-id", request.RequestId)
                .WithRequestTimeout(request.Timeout);

            // Passed as a lambda so the call starts inside the wrapper's try block, where a
            // timeout during sending or awaiting is caught.
            return await TryWithExceptionHandling(
                () => downloadRequest.GetResponseAsync<GetSignedS3DownloadUrlResponse>(cancellationToken),
                HttpMethod.Get).ConfigureAwait(false);
        }

        /// <summary>
        /// GetSignedS3UploadUrls
        /// </summary>
        /// <param name="request">The getSignedS3UploadUrls request.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>JsonResponse{GetSignedS3UploadUrlsResponse}.</returns>
        public async Task<JsonResponse<GetSignedS3UploadUrlsResponse>> GetSignedS3UploadUrls(
            GetSignedS3UploadUrlsRequest request,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The part count and first part number are always sent on the query string.
            var getSignedS3UploadUrlsRequest = _client.BuildRequest("GetSignedS3UploadUrls")
                .GET
                .QueryItem("parts", request.NumParts)
                .QueryItem("firstPart", request.FirstPart);

            // uploadKey is added only when it is non-blank. A null, empty or whitespace key leaves
            // it off the query entirely.
            if (string.IsNullOrWhiteSpace(request.UploadKey) == false)
                getSignedS3UploadUrlsRequest = getSignedS3UploadUrlsRequest.QueryItem("uploadKey", request.UploadKey);

            // Continues from whichever builder resulted above, so headers and timeout apply
            // whether or not uploadKey was added.
            var builderRequest = getSignedS3UploadUrlsRequest
                .SendingNoBody
                .WithExceptionOnFailure(new OssServiceApiExceptionMarshaller())
                .WithHeader("x-request-id", request.RequestId)
                .WithRequestTimeout(request.Timeout);

            return await TryWithExceptionHandling(() =>
             builderRequest.GetResponseAsync<GetSignedS3UploadUrlsResponse>(cancellationToken),
            HttpMethod.Get).ConfigureAwait(false);

        }

        /// <summary>
        /// PostSignedS3UploadUrls
        /// </summary>
        /// <param name="request">The postSignedS3UploadUrls request.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>JsonResponse{PostSignedS3UploadUrlsResponse}.</returns>
        public async Task<JsonResponse<PostSignedS3UploadUrlsResponse>> PostSignedS3UploadUrls(
            PostSignedS3UploadUrlsRequest request,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Sends the whole request object as a JSON body, and a successful response is read
            // through PostSignedS3UploadUrlsResponseMarshaller instead of the default JSON
            // reading.
            var postSignedS3UploadUrlsRequest = _client.BuildRequest("GetSignedS3UploadUrls")
                .POST
                .SendingJsonBody(request)
                .WithExceptionOnFailure(new OssServiceApiExceptionMarshaller())
                .WithHeader("x-request-id", request.RequestId)
                .WithRequestTimeout(request.Timeout);

            return await TryWithExceptionHandling(() =>
            postSignedS3UploadUrlsRequest.GetResponseAsync<PostSignedS3UploadUrlsResponse>(
               new PostSignedS3UploadUrlsResponseMarshaller(), cancellationToken), HttpMethod.Post)
                    .ConfigureAwait(false);
        }

        /// <summary>
        /// GetObjectDetails
        /// </summary>
        /// <param name="request">The getObjectDetails request.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>JsonResponse{GetObjectDetailsResponse}.</returns>
        public async Task<JsonResponse<GetObjectDetailsResponse>> GetObjectDetails(
            GetObjectDetailsRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            // No query items and no body, so apart from headers and timeout every call builds the
            // same request.
            var getObjectDetailsRequest = _client.BuildRequest("GetObjectDetails")
                .GET
                .SendingNoBody
                .WithExceptionOnFailure(new OssServiceApiExceptionMarshaller())
                .WithHeader("x-request-id", request.RequestId)
                .WithRequestTimeout(request.Timeout);

            return await TryWithExceptionHandling(() => getObjectDetailsRequest.
                GetResponseAsync<GetObjectDetailsResponse>(cancellationToken), HttpMethod.Get)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the deferred request and converts only TimeoutException; marshalled service errors
        /// and all other exceptions pass through unchanged. requestType does not change the call
        /// and only labels the result. For example, a timed-out GET throws an
        /// OssServiceApiException whose CustomErrorCode is "GET - OSS timeout" and whose message
        /// reads "GET - OSS timeout, HTTP status: RequestTimeout".
        /// </summary>
        private async Task<T> TryWithExceptionHandling<T>(Func<Task<T>> task, HttpMethod requestType)
        {
            try
            {
                return await task.Invoke().ConfigureAwait(false);
            }
            catch (TimeoutException)
            {
                var httpMessage = new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                // The synthetic request points at the client's configured host, not at the
                // operation's URL, so code reading RequestMessage sees only the host.
                httpMessage.RequestMessage = new HttpRequestMessage(requestType,
                    new UriStringBuilder(_client.Options.Host).ToUri());
                throw new OssServiceApiException($"{requestType} - OSS timeout", httpMessage);
            }
        }
        #endregion
    }
}
