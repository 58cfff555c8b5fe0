using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.HttpClient.Common.HttpClientHandlers
{
    /// <summary>
    /// Adds an x-request-id header from the fallback provider when the request has none.
    /// </summary>
    public sealed class RequestIdFallbackHandler : DelegatingHandler
    {
        private const string RequestIdHeader = "x-request-id";
        private readonly IRequestIdFallbackProvider _provider;

        public RequestIdFallbackHandler(IRequestIdFallbackProvider provider)
        {
            _provider = provider;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!request.Headers.Contains(RequestIdHeader))
            {
                request.Headers.TryAddWithoutValidation(RequestIdHeader, _provider.BuildFallbackRequestId());
            }

            return base.SendAsync(request, cancellationToken);
        }
    }
}
