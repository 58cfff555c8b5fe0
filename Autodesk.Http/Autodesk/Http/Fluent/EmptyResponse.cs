using System.Net;

namespace Autodesk.Http.Fluent
{
    public sealed class EmptyResponse
    {
        public EmptyResponse(HttpStatusCode statusCode)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; }
    }
}
