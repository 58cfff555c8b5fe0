// Stand-in for FluentHttpClient's RestRequestBuilder: builds one request on an HttpClient and sends it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace FluentHttpClient
{
    public class RestRequestBuilder
    {
        private readonly HttpClient _client;
        private readonly List<KeyValuePair<string, string>> _query = new List<KeyValuePair<string, string>>();

        public RestRequestBuilder(HttpClient client, string route)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
            Route = route ?? string.Empty;
        }

        /// <summary>The route, relative to the client's base address, or absolute.</summary>
        public string Route { get; set; }

        /// <summary>The request being built; method and URI are set when it is sent.</summary>
        public HttpRequestMessage Request { get; } = new HttpRequestMessage();

        public RestRequestBuilder WithHeader(string key, string value)
        {
            Request.Headers.Remove(key);
            Request.Headers.TryAddWithoutValidation(key, value);
            return this;
        }

        public RestRequestBuilder WithOAuthBearerToken(string token)
        {
            Request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return this;
        }

        public RestRequestBuilder WithQueryParam(string key, string value)
        {
            _query.Add(new KeyValuePair<string, string>(key, value));
            return this;
        }

        public RestRequestBuilder WithContent(HttpContent content)
        {
            Request.Content = content;
            return this;
        }

        public Task<HttpResponseMessage> GetAsync(CancellationToken? token = null) => SendAsync(HttpMethod.Get, token);

        public Task<HttpResponseMessage> PostAsync(CancellationToken? token = null) => SendAsync(HttpMethod.Post, token);

        public Task<HttpResponseMessage> SendAsync(HttpMethod method, CancellationToken? token = null)
        {
            Request.Method = method;
            Request.RequestUri = BuildUri();
            return _client.SendAsync(Request, token ?? CancellationToken.None);
        }

        private Uri BuildUri()
        {
            string url;
            if (Uri.TryCreate(Route, UriKind.Absolute, out var absolute) && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
            {
                url = absolute.AbsoluteUri;
            }
            else
            {
                var baseAddress = _client.BaseAddress?.AbsoluteUri ?? throw new InvalidOperationException("The client has no base address for route '" + Route + "'.");
                url = Route.Length == 0 ? baseAddress : baseAddress.TrimEnd('/') + "/" + Route.TrimStart('/');
            }

            if (_query.Count > 0)
            {
                var query = string.Join("&", _query.Select(q => Uri.EscapeDataString(q.Key) + "=" + Uri.EscapeDataString(q.Value ?? string.Empty)));
                url += (url.Contains("?") ? "&" : "?") + query;
            }

            return new Uri(url);
        }
    }
}
