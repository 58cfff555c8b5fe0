using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.Common.Exceptions;
using Melvitia.Common.Utilities.Exceptions;
using System;
using System.Net;
using System.Net.Http;

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Wraps exceptions from <see cref="ICommonWorkspaceClient"/> calls into pre-wrapped <see cref="ExpectedHttpException"/>s.
    /// </summary>
    public static class HttpClientExceptionWrapper
    {
        /// <summary>
        /// Wraps exceptions from a <see cref="ICommonWorkspaceClient"/> call into pre-wrapped <see cref="ExpectedHttpException"/>s.
        /// </summary>
        public static System.Exception WrapCommonExceptions(string serviceName, HttpRequestMessage requestMessage, System.Exception ex, IExpectedExceptionDisplayFormatter displayFormatter)
        {
            if (ex is AutodeskHttpResponseException exception)
            {
                // service response (e.g. !IsSuccessStatusCode, DeserializeResponse())
                var reqInfo = new HttpRequestInfo(exception.Request?.ToString() ?? "", serviceName, exception.Request);
                // The reason phrase is passed as null, so any reason phrase from the service is
                // not carried into the wrapped error.
                var rspInfo = HttpResponseInfo.FromResponseError(exception.StatusCode, exception.ResponsePayload, responseReasonPhrase: null);
                return new ExpectedHttpException(reqInfo, rspInfo, ex, displayFormatter);
            }
            else if (ex is HttpRequestException)
            {
                // occurs in various cases, including on ERR_CONNECTION_FAILED (no internet connection)
                // status is connect failure by default, which is semantically correct per HTTP status codes,
                // but is overridden by WebException.Status on certain scenarios, such as when we
                // have internet connection but the server is down (NameResolutionFailure)
                var status = WebExceptionStatus.ConnectFailure;
                // Keeps ConnectFailure unless an inner WebException gives a more specific status,
                // such as NameResolutionFailure.
                if (ex.InnerException is WebException webException)
                {
                    status = webException.Status;
                }
                return CreateExpectedHttpException(status, serviceName, requestMessage, ex, displayFormatter);
            }
            else if (ex is OperationCanceledException)
            {
                // when a HttpClient's call is cancelled (caused by CancellationTokenSource.Cancel(), or .CancelAfter())
                return CreateExpectedHttpException(WebExceptionStatus.Timeout, serviceName, requestMessage, ex, displayFormatter);
            }
            else
            {
                // Exceptions of any other type are returned unchanged so callers can rethrow them
                // as they are.
                return ex;
            }
        }

        private static ExpectedHttpException CreateExpectedHttpException(WebExceptionStatus status, string serviceName, HttpRequestMessage requestMessage, System.Exception ex, IExpectedExceptionDisplayFormatter displayFormatter)
        {
            // Connection-level failures use the caller's request message because no response or
            // request object comes with the exception.
            var reqInfo = new HttpRequestInfo(requestMessage.RequestUri.ToString(), serviceName, requestMessage.RequestUri);
            var rspInfo = HttpResponseInfo.FromRequestError(status);
            return new ExpectedHttpException(reqInfo, rspInfo, ex, displayFormatter);
        }
    }
}
