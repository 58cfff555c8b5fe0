using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.OAuth2;

namespace Autodesk.Http.OAuth.Implementation
{
    /// <summary>
    /// Signs each request; when the service answers 401 the credentials are dropped and the request is
    /// signed and sent once more.
    /// </summary>
    internal sealed class SigningHandler : DelegatingHandler
    {
        private readonly IRequestSigner _signer;

        public SigningHandler(IRequestSigner signer)
        {
            _signer = signer;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            await _signer.SignAsync(request, cancellationToken).ConfigureAwait(false);
            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            if (response.StatusCode != HttpStatusCode.Unauthorized)
            {
                return response;
            }

            response.Dispose();
            _signer.Invalidate();
            await _signer.SignAsync(request, cancellationToken).ConfigureAwait(false);
            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }
    }
}
