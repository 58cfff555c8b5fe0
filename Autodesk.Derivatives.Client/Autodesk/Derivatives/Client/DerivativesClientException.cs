using System.Net;
using System.Net.Http;
using Autodesk.Http;

namespace Autodesk.Derivatives.Client
{
    /// <summary>
    /// A derivatives call that the service answered with a failure status.
    /// </summary>
    public class DerivativesClientException : HttpResponseException
    {
        public DerivativesClientException(string operation, HttpResponseMessage response, string? responseBody)
            : base(response, $"{operation} failed with {(int)response.StatusCode} {response.StatusCode}.")
        {
            Operation = operation;
            StatusCode = response.StatusCode;
            ResponseBody = responseBody;
        }

        public string Operation { get; }

        public HttpStatusCode StatusCode { get; }

        public string? ResponseBody { get; }
    }
}
