using System.Net.Http;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// The request side of a call: the HTTP request, the operation's name and the client's request
    /// object, when the client named them in the request's properties.
    /// </summary>
    public sealed class RestRequestContext
    {
        internal RestRequestContext(HttpRequestMessage httpRequest)
        {
            HttpRequest = httpRequest;
            httpRequest.Properties.TryGetValue(RestClientContext.RequestNameProperty, out var name);
            httpRequest.Properties.TryGetValue(RestClientContext.RequestProperty, out var request);
            RequestName = name as string;
            Request = request;
        }

        public HttpRequestMessage HttpRequest { get; }

        public string? RequestName { get; }

        public object? Request { get; }
    }
}
