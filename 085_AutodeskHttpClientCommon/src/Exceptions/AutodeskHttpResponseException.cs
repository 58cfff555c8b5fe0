using System;
using System.Net;

namespace Autodesk.HttpClient.Common.Exceptions
{
    /// <summary>
    /// A failed or unreadable response from a service, with what the service said about it.
    /// </summary>
    public class AutodeskHttpResponseException : Exception
    {
        public AutodeskHttpResponseException(string clientName, Uri? request, string? responsePayload, HttpStatusCode statusCode, string? title, string? detail, string? internalErrorCode = null, Exception? innerException = null)
            : base($"{clientName}: {(int)statusCode} {title} {detail}".TrimEnd(), innerException)
        {
            Request = request;
            ResponsePayload = responsePayload;
            StatusCode = statusCode;
            Detail = detail ?? string.Empty;
            InternalErrorCode = internalErrorCode;
        }

        public Uri? Request { get; }

        public string? ResponsePayload { get; }

        public HttpStatusCode StatusCode { get; }

        public string Detail { get; }

        public string? InternalErrorCode { get; }
    }
}
