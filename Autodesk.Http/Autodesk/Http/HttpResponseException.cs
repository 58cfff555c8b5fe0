using System;
using System.Net.Http;
using System.Runtime.Serialization;

namespace Autodesk.Http
{
    /// <summary>
    /// A call that the service answered with a failure status; <see cref="Response"/> holds the answer
    /// (status, headers, body).
    /// </summary>
    [Serializable]
    public class HttpResponseException : Exception
    {
        public HttpResponseException(HttpResponseMessage response)
            : this(response, $"Response status code does not indicate success: {(int)response.StatusCode} ({response.ReasonPhrase}).")
        {
        }

        public HttpResponseException(HttpResponseMessage response, string message)
            : base(message)
        {
            Response = response;
        }

        public HttpResponseException(HttpResponseMessage response, string message, Exception innerException)
            : base(message, innerException)
        {
            Response = response;
        }

        protected HttpResponseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [field: NonSerialized]
        public HttpResponseMessage Response { get; }
    }
}
