/*
 * Exposes a framework HttpClient through the contract's IHttpClient. The header wrapper is created
 * once over the client's own default headers, so changes made through it reach every later
 * request. Each response comes back inside a new HttpResponseMessageWrapper, and disposing the
 * wrapper disposes the client.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.HttpClient.Contracts;

namespace Autodesk.HttpClient.Common
{
    internal sealed class HttpClientWrapper : IHttpClient
    {
        private readonly System.Net.Http.HttpClient _client;

        public HttpClientWrapper(System.Net.Http.HttpClient client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
            DefaultRequestHeaders = new HttpRequestHeadersWrapper(client.DefaultRequestHeaders);
        }

        public IHttpRequestHeaders DefaultRequestHeaders { get; }

        public void Dispose()
        {
            _client.Dispose();
        }

        public async Task<IHttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await _client.SendAsync(request, cancellationToken).ConfigureAwait(false);
            return new HttpResponseMessageWrapper(response);
        }
    }
}
