using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Derivatives.Client.Entities;
using Autodesk.Http.Fluent;
using Autodesk.Http.Pipeline;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client
{
    /// <summary>
    /// Calls each operation as POST {base}/{operation name} (for example POST .../GetThumbnail)
    /// with the request as JSON. A 204 or 404 for content (thumbnail, derivative) means there is
    /// none: the stream answer then has no content. Server errors and 429 are sent again up to
    /// Retries times; a 401 invalidates the token before the failure is thrown.
    /// </summary>
    public sealed class DerivativesClient : IDerivativesClient
    {
        private readonly HttpClient _http;
        private readonly DerivativesThreeLeggedOptions _options;

        /// <param name="http">A client whose BaseAddress is the service's address, ending in '/'.</param>
        public DerivativesClient(HttpClient http, DerivativesThreeLeggedOptions options)
        {
            _http = http ?? throw new ArgumentNullException(nameof(http));
            _options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public Task<StreamResponse> GetThumbnail(GetThumbnailRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default) =>
            StreamAsync(nameof(GetThumbnail), request, properties, cancellationToken);

        public async Task<JsonResponse<DesignTreeNode>> GetManifest(GetManifestRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default)
        {
            var text = await TextAsync(nameof(GetManifest), request, properties, cancellationToken).ConfigureAwait(false);
            return new JsonResponse<DesignTreeNode> { Body = JsonConvert.DeserializeObject<DesignTreeNode>(text)! };
        }

        public async Task<JsonResponse<string>> GetManifestRaw(GetManifestRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default)
        {
            return new JsonResponse<string> { Body = await TextAsync(nameof(GetManifest), request, properties, cancellationToken).ConfigureAwait(false) };
        }

        public Task<StreamResponse> GetDerivativeContent(GetDerivativeContentRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default) =>
            StreamAsync(nameof(GetDerivativeContent), request, properties, cancellationToken);

        public async Task<HttpStatusCode> CheckDerivativeContent(GetDerivativeContentRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default)
        {
            using (var response = await SendAsync(nameof(CheckDerivativeContent), request, properties, true, cancellationToken).ConfigureAwait(false))
            {
                return response.StatusCode;
            }
        }

        public Task<StreamResponse> GetViewingDerivative(GetViewingDerivativeRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default) =>
            StreamAsync(nameof(GetViewingDerivative), request, properties, cancellationToken);

        public async Task<RegisterDesignResult> RegisterDesign(RegisterDesignRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default)
        {
            var text = await TextAsync(nameof(RegisterDesign), request, properties, cancellationToken).ConfigureAwait(false);
            return new RegisterDesignResult { Body = JsonConvert.DeserializeObject<RegisterDesignResponse>(text) };
        }

        public async Task<JsonResponse<GetEndpointsResponse>> GetEndpoints(GetEndpointsRequest request, IDictionary<string, object>? properties = null, CancellationToken cancellationToken = default)
        {
            var text = await TextAsync(nameof(GetEndpoints), request, properties, cancellationToken).ConfigureAwait(false);
            return new JsonResponse<GetEndpointsResponse> { Body = JsonConvert.DeserializeObject<GetEndpointsResponse>(text)! };
        }

        private async Task<string> TextAsync(string operation, object request, IDictionary<string, object>? properties, CancellationToken ct)
        {
            using (var response = await SendAsync(operation, request, properties, false, ct).ConfigureAwait(false))
            {
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        private async Task<StreamResponse> StreamAsync(string operation, object request, IDictionary<string, object>? properties, CancellationToken ct)
        {
            var response = await SendAsync(operation, request, properties, true, ct).ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.NoContent || response.StatusCode == HttpStatusCode.NotFound)
            {
                response.Dispose();
                return new StreamResponse();
            }
            var content = response.Content;
            return new StreamResponse
            {
                Body = await content.ReadAsStreamAsync().ConfigureAwait(false),
                IsBuffered = false,
                ContentDisposition = content.Headers.ContentDisposition,
                ContentRange = content.Headers.ContentRange,
                ETag = response.Headers.ETag,
            };
        }

        private async Task<HttpResponseMessage> SendAsync(string operation, object request, IDictionary<string, object>? properties, bool contentMayBeMissing, CancellationToken ct)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            var body = JsonConvert.SerializeObject(request);
            for (int attempt = 0; ; attempt++)
            {
                var message = new HttpRequestMessage(HttpMethod.Post, operation)
                {
                    Content = new StringContent(body, Encoding.UTF8, "application/json"),
                };
                foreach (var property in properties ?? new Dictionary<string, object>())
                {
                    message.Properties[property.Key] = property.Value;
                }
                message.Properties[RestClientContext.RequestNameProperty] = operation;
                var token = await _options.DesktopTokenProvider(ct).ConfigureAwait(false);
                if (!string.IsNullOrEmpty(token))
                {
                    message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
                var response = await _http.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, ct).ConfigureAwait(false);
                if (response.IsSuccessStatusCode || (contentMayBeMissing && response.StatusCode == HttpStatusCode.NotFound))
                {
                    return response;
                }
                using (response)
                {
                    var text = response.Content == null ? "" : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        _options.DesktopTokenInvalidate();
                    }
                    bool retriable = (int)response.StatusCode >= 500 || (int)response.StatusCode == 429;
                    if (!retriable || attempt >= _options.Retries)
                    {
                        throw new DerivativesClientException(operation, response, text);
                    }
                    var delay = _options.RetryAfter ? response.Headers.RetryAfter?.Delta : null;
                    if (delay.HasValue)
                    {
                        await Task.Delay(delay.Value, ct).ConfigureAwait(false);
                    }
                }
            }
        }

        public void Dispose() => _http.Dispose();
    }
}
