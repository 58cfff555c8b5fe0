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

        /// <summary>Adds the handler in front of the first handler of type <typeparamref name="T"/>; last when there is none.</summary>
        void AddHandlerBefore<T>(DelegatingHandler handler) where T : HttpMessageHandler;
    }
}
