using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Forge.Dm.Client.Entities.Requests;
using Autodesk.JsonApi.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Autodesk.Forge.Dm.Client
{
    /// <summary>
    /// Sends one operation as POST {base}/{operation} with the request as JSON and reads the
    /// JSON:API document that comes back. Server errors and 429 are sent again up to Retries
    /// times; a 401 invalidates the token before the failure is thrown.
    /// </summary>
    internal sealed class ForgeDmTransport : IDisposable
    {
        private static readonly JsonSerializerSettings BodySettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
        };

        private readonly HttpClient _http;
        private readonly ForgeDmThreeLeggedOptions _options;

        public ForgeDmTransport(HttpClient http, ForgeDmThreeLeggedOptions options)
        {
            _http = http ?? throw new ArgumentNullException(nameof(http));
            _options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public async Task<(HttpStatusCode Status, ApiDocument Document)> SendAsync(string operation, ForgeDmRequest request, CancellationToken ct)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            var body = JsonConvert.SerializeObject(request, BodySettings);
            for (int attempt = 0; ; attempt++)
            {
                using (var message = new HttpRequestMessage(HttpMethod.Post, operation))
                {
                    message.Content = new StringContent(body, Encoding.UTF8, "application/json");
                    var token = await _options.DesktopTokenProvider(ct).ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(token))
                    {
                        message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    }
                    if (!string.IsNullOrEmpty(request.RequestId))
                    {
                        message.Headers.Add("x-request-id", request.RequestId);
                    }
                    using (var response = await _http.SendAsync(message, ct).ConfigureAwait(false))
                    {
                        var text = response.Content == null ? "" : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        var document = string.IsNullOrWhiteSpace(text) ? new ApiDocument() : ApiDocument.Parse(text);
                        if (response.IsSuccessStatusCode)
                        {
                            return (response.StatusCode, document);
                        }
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            _options.DesktopTokenInvalidate();
                        }
                        bool retriable = (int)response.StatusCode >= 500 || (int)response.StatusCode == 429;
                        if (!retriable || attempt >= _options.Retries)
                        {
                            throw new ForgeDmClientException(operation, response.StatusCode, document);
                        }
                        var delay = _options.RetryAfter ? response.Headers.RetryAfter?.Delta : null;
                        if (delay.HasValue)
                        {
                            await Task.Delay(delay.Value, ct).ConfigureAwait(false);
                        }
                    }
                }
            }
        }

        public void Dispose() => _http.Dispose();
    }
}
