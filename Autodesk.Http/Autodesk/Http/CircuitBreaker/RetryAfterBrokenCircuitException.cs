using System;
using System.Net;

namespace Autodesk.Http.CircuitBreaker
{
    /// <summary>
    /// A call refused because its circuit is open; the inner exception is the failure that opened it.
    /// </summary>
    public sealed class RetryAfterBrokenCircuitException : Exception
    {
        public RetryAfterBrokenCircuitException(string message, Exception innerException = null, HttpStatusCode statusCode = HttpStatusCode.ServiceUnavailable)
            : base(message, innerException)
        {
            StatusCode = statusCode;
        }

        /// <summary>The status of the answer that asked the client to wait (429 or 503).</summary>
        public HttpStatusCode StatusCode { get; }
    }
}
