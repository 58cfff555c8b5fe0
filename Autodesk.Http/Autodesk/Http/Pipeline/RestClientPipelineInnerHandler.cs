using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// The rest of the pipeline as one handler sees it.
    /// </summary>
    public sealed class RestClientPipelineInnerHandler
    {
        private readonly Func<HttpRequestMessage, CancellationToken, Task<HttpResponseMessage>> _send;

        internal RestClientPipelineInnerHandler(Func<HttpRequestMessage, CancellationToken, Task<HttpResponseMessage>> send)
        {
            _send = send;
        }

        /// <summary>
        /// Sends the context's request on and keeps the answer in its response context; a failure status
        /// is kept like any other answer.
        /// </summary>
        public async Task SendAsync(IRestClientContext context, CancellationToken cancellationToken)
        {
            context.ResponseContext.HttpResponse = await _send(context.RequestContext.HttpRequest, cancellationToken).ConfigureAwait(false);
        }
    }
}
