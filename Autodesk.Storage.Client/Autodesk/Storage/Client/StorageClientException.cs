using System;
using System.Net;

namespace Autodesk.Storage.Client
{
    /// <summary>
    /// A storage call that the service answered with a failure status.
    /// </summary>
    public class StorageClientException : Exception
    {
        public StorageClientException(string operation, HttpStatusCode statusCode, string? responseBody)
            : base($"{operation} failed with {(int)statusCode} {statusCode}.")
        {
            StatusCode = statusCode;
            ResponseBody = responseBody;
        }

        public HttpStatusCode StatusCode { get; }

        public string? ResponseBody { get; }
    }
}
