using System;
using System.Net;
using Autodesk.JsonApi.Model;

namespace Autodesk.Forge.Dm.Client
{
    /// <summary>
    /// A data-management call that the service answered with a failure status.
    /// </summary>
    public class ForgeDmClientException : Exception
    {
        public ForgeDmClientException(string operation, HttpStatusCode statusCode, ApiDocument? document)
            : base($"{operation} failed with {(int)statusCode} {statusCode}.")
        {
            Operation = operation;
            StatusCode = statusCode;
            Document = document;
        }

        public string Operation { get; }

        public HttpStatusCode StatusCode { get; }

        /// <summary>The error document the service sent, when it sent one.</summary>
        public ApiDocument? Document { get; }
    }
}
