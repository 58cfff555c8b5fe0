using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace Autodesk.Http.Pipeline
{
    public sealed class RestClientPipelineBuilder : IRestClientPipelineBuilder, IRestClientPipeline
    {
        private readonly List<DelegatingHandler> _handlers = new List<DelegatingHandler>();

        public IRestClientPipeline Pipeline => this;

        public RestClientExecution Execution { get; } = new RestClientExecution();

        public void AddHandlerFirst(DelegatingHandler handler) => _handlers.Insert(0, handler);

        public void AddHandlerLast(DelegatingHandler handler) => _handlers.Add(handler);

        public HttpMessageHandler BuildHandler()
        {
            HttpMessageHandler inner = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate };
            for (int i = _handlers.Count - 1; i >= 0; i--)
            {
                _handlers[i].InnerHandler = inner;
                inner = _handlers[i];
            }

            return inner;
        }
    }
}
