using System.Collections.Generic;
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

        public void AddHandlerBefore<T>(DelegatingHandler handler) where T : HttpMessageHandler
        {
            var index = _handlers.FindIndex(h => h is T);
            _handlers.Insert(index < 0 ? _handlers.Count : index, handler);
        }

        public HttpMessageHandler BuildHandler()
        {
            HttpMessageHandler inner = new HttpHandler();
            for (int i = _handlers.Count - 1; i >= 0; i--)
            {
                _handlers[i].InnerHandler = inner;
                inner = _handlers[i];
            }

            return inner;
        }
    }
}
