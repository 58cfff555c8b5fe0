using System.Net.Http;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// The answer side of a call; empty until the rest of the pipeline has answered.
    /// </summary>
    public sealed class RestResponseContext
    {
        public HttpResponseMessage? HttpResponse { get; set; }
    }
}
