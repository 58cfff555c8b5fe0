using System;
using System.Net.Http;
using Autodesk.HttpClient.Common.Exceptions;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.RemoteFileSystem.Common;

namespace Melvitia.RemoteFileSystem.L2FS
{
    internal static class ExpectedExceptionWrapper
    {

        /// <summary>
        /// Wraps the common WebHttpClient exceptions with an expected exception, see <see cref="HttpClientExceptionWrapper.WrapCommonExceptions"/>.
        /// </summary>
        /// <param name="serviceName"> name of the  service or action being performed, see <see cref="HttpRequestInfo.Service"/> </param>
        /// <param name="requestMessage"> The request message. </param>
        /// <param name="ex">The exception received from the httpClient.</param>
        /// <param name="exceptionDisplayFormatter"> The exception display formatter. </param>
        /// <returns>An expected exception with information about the failed request and the cause.</returns>
        public static Exception WrapHttpResponseExceptions(
           string serviceName,
           HttpRequestMessage requestMessage,
           Exception ex,
           IExpectedExceptionDisplayFormatter exceptionDisplayFormatter)
        {
            // Autodesk response exceptions carry status, payload and an internal error code, so
            // they get a richer response description than the generic wrapping below.
            if (ex is AutodeskHttpResponseException autodeskEx)
            {
                var requestInfo = new HttpRequestInfo(
                    autodeskEx.Request?.ToString() ?? string.Empty,
                    serviceName,
                    autodeskEx.Request);

                // Detail is prefixed with the internal error code, e.g. "123:Not found", so both
                // appear in the user-facing error.
                var errorDetail = $"{autodeskEx.InternalErrorCode}:{autodeskEx.Detail}";
                var responseInfo = HttpResponseInfo.FromResponseError(
                    autodeskEx.StatusCode,
                    autodeskEx.ResponsePayload,
                    errorDetail);

                return new ExpectedHttpException(requestInfo, responseInfo, ex, exceptionDisplayFormatter);
            }

            // Any other exception type falls back to the common HTTP client wrapping, which also
            // receives the original request message.
            return HttpClientExceptionWrapper.WrapCommonExceptions(
                serviceName,
                requestMessage,
                ex,
                exceptionDisplayFormatter);
        }
    }
}
