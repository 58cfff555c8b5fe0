using System.Net;
using System.Net.Http;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// The innermost handler of every pipeline: it sends the request over the network. A handler added
    /// "before" it is the last one to see a request.
    /// </summary>
    public sealed class HttpHandler : HttpClientHandler
    {
        public HttpHandler()
        {
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        }
    }
}
