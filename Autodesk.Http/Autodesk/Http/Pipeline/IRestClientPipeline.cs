using System.Net.Http;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// The handlers a client's requests pass through; the first handler is the outermost.
    /// </summary>
    public interface IRestClientPipeline
    {
        void AddHandlerFirst(DelegatingHandler handler);

        void AddHandlerLast(DelegatingHandler handler);
    }
}
