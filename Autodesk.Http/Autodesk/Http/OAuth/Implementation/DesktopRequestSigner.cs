using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.OAuth2;

namespace Autodesk.Http.OAuth.Implementation
{
    /// <summary>
    /// Signs requests with the desktop user's bearer token.
    /// </summary>
    public sealed class DesktopRequestSigner : IRequestSigner
    {
        private readonly Func<CancellationToken, Task<string>> _tokenProvider;
        private readonly Action _invalidate;

        public DesktopRequestSigner(Func<CancellationToken, Task<string>> tokenProvider, Action invalidate)
        {
            _tokenProvider = tokenProvider ?? throw new ArgumentNullException(nameof(tokenProvider));
            _invalidate = invalidate ?? throw new ArgumentNullException(nameof(invalidate));
        }

        public async Task SignAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var token = await _tokenProvider(cancellationToken).ConfigureAwait(false);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        public void Invalidate() => _invalidate();
    }
}
