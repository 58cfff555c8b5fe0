using System;
using System.Net.Http;
using System.Runtime.Serialization;

namespace Autodesk.Http.Fluent.Implementation
{
    /// <summary>
    /// A failed response; <see cref="Response"/> holds it (status, headers, body).
    /// </summary>
    [Serializable]
    public class FluentRestException : HttpResponseException
    {
        public FluentRestException(HttpResponseMessage response, string message)
            : base(response, message)
        {
        }

        /// <param name="summary">A short text of the service's error, for display.</param>
        public FluentRestException(HttpResponseMessage response, string message, string summary)
            : base(response, message)
        {
            Summary = summary;
        }

        public FluentRestException(HttpResponseMessage response, string message, Exception innerException)
            : base(response, message, innerException)
        {
        }

        protected FluentRestException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public string Summary { get; }

        /// <summary>The HTTP status of the failed response, 0 when there was none.</summary>
        public int ErrorCode => Response == null ? 0 : (int)Response.StatusCode;
    }
}
