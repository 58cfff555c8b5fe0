using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.HttpClient.Common.HttpClientHandlers
{
    /// <summary>
    /// Passes transport failures (no response at all) through the configured exception wrapper.
    /// </summary>
    public sealed class RequestExceptionMessageHandler : DelegatingHandler
    {
        private readonly HttpExceptionWrapper _exceptionWrapper;

        public RequestExceptionMessageHandler(HttpExceptionWrapper exceptionWrapper)
        {
            _exceptionWrapper = exceptionWrapper;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            catch (HttpRequestException ex) when (_exceptionWrapper != null)
            {
                throw _exceptionWrapper(request, ex);
            }
        }
    }
}
