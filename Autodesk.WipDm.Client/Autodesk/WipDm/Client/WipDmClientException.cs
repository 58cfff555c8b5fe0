using System;
using System.Net;

namespace Autodesk.WipDm.Client
{
    /// <summary>
    /// A call that the service answered with a failure status.
    /// </summary>
    public class WipDmClientException : Exception
    {
        public WipDmClientException(string operation, HttpStatusCode statusCode, string? responseBody)
            : base($"{operation} failed with {(int)statusCode} {statusCode}.")
        {
            Operation = operation;
            StatusCode = statusCode;
            ResponseBody = responseBody;
        }

        public string Operation { get; }

        public HttpStatusCode StatusCode { get; }

        public string? ResponseBody { get; }
    }
}
