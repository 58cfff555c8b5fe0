using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>
    /// A failed call to a service: either the request did not get through (a WebExceptionStatus)
    /// or the service answered with an error status. Timeouts, throttling and server errors may be
    /// tried again.
    /// </summary>
    public class HttpExpectedException : ExpectedException
    {
        private const string HttpSource = "Http";

        private HttpExpectedException(string errorCode, string message, Exception innerException)
            : base(HttpSource, errorCode, message, innerException)
        {
        }

        public WebExceptionStatus? RequestStatus { get; private set; }

        public HttpStatusCode? StatusCode { get; private set; }

        public string ServiceName { get; private set; }

        public Uri RequestUri { get; private set; }

        public string Response { get; private set; }

        public string InternalErrorCode { get; set; }

        public static HttpExpectedException CreateRequestException(WebExceptionStatus status, Exception innerException)
        {
            return new HttpExpectedException(status.ToString(), innerException?.Message ?? status.ToString(), innerException)
            {
                RequestStatus = status,
                AllowAutoRetry = status == WebExceptionStatus.Timeout || status == WebExceptionStatus.ConnectFailure ||
                                 status == WebExceptionStatus.NameResolutionFailure || status == WebExceptionStatus.ConnectionClosed,
            };
        }

        public static HttpExpectedException CreateResponseException(HttpStatusCode statusCode, Exception innerException)
        {
            return CreateResponseException(statusCode, null, null, null, null, null, innerException);
        }

        public static HttpExpectedException CreateResponseException(HttpStatusCode statusCode, string request, string response,
            string serviceName, Uri requestUri, string internalErrorCode, Exception innerException)
        {
            var code = ((int)statusCode).ToString(CultureInfo.InvariantCulture);
            var message = string.Format(CultureInfo.CurrentCulture, "{0} answered {1} ({2}) to {3}",
                serviceName ?? "The service", code, statusCode, requestUri?.ToString() ?? request ?? "the request");
            return new HttpExpectedException(code, message, innerException)
            {
                StatusCode = statusCode,
                ServiceName = serviceName,
                RequestUri = requestUri,
                Response = response,
                InternalErrorCode = internalErrorCode,
                AllowAutoRetry = statusCode == HttpStatusCode.GatewayTimeout || statusCode == HttpStatusCode.RequestTimeout ||
                                 (int)statusCode == 429 || (int)statusCode >= 500,
            };
        }

        public override IEnumerable<KeyValuePair<string, string>> GetCustomProperties()
        {
            foreach (var property in base.GetCustomProperties())
            {
                yield return property;
            }

            if (!string.IsNullOrEmpty(InternalErrorCode))
            {
                yield return new KeyValuePair<string, string>("HttpExpectedException.InternalErrorCode", InternalErrorCode);
            }
        }
    }
}
