using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.WipDm.Client.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Autodesk.WipDm.Client
{
    /// <summary>
    /// Sends one operation as POST {base}/{operation} with the request as camel-case JSON and
    /// returns the JSON answer. Server errors and 429 are sent again up to Retries times; a 401
    /// invalidates the token before the failure is thrown.
    /// </summary>
    internal sealed class WipDmTransport : IDisposable
    {
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new UrnJsonConverter(), new StringEnumConverter() },
        });

        private readonly HttpClient _http;
        private readonly WipDmThreeLeggedOptions _options;

        public WipDmTransport(HttpClient http, WipDmThreeLeggedOptions options)
        {
            _http = http ?? throw new ArgumentNullException(nameof(http));
            _options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public Task<JToken> SendAsync(string operation, WipDmRequest? request, CancellationToken ct)
        {
            return SendAsync(operation, request == null ? new JObject() : JObject.FromObject(request, Serializer), request?.RequestId, ct);
        }

        public async Task<JToken> SendAsync(string operation, JObject body, string? requestId, CancellationToken ct)
        {
            var text = body.ToString(Formatting.None);
            for (int attempt = 0; ; attempt++)
            {
                using (var message = new HttpRequestMessage(HttpMethod.Post, operation))
                {
                    message.Content = new StringContent(text, Encoding.UTF8, "application/json");
                    message.Properties[Autodesk.Http.Pipeline.RestClientPipelineDelegatingHandler.FailureFactoryProperty] =
                        new Func<HttpResponseMessage, Task<Autodesk.Http.HttpResponseException>>(ToExceptionAsync);
                    var token = await _options.DesktopTokenProvider(ct).ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(token))
                    {
                        message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    }
                    if (!string.IsNullOrEmpty(requestId))
                    {
                        message.Headers.Add("x-request-id", requestId);
                    }
                    using (var response = await _http.SendAsync(message, ct).ConfigureAwait(false))
                    {
                        var answer = response.Content == null ? "" : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        if (response.IsSuccessStatusCode)
                        {
                            return string.IsNullOrWhiteSpace(answer) ? JValue.CreateNull() : JToken.Parse(answer);
                        }
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            _options.DesktopTokenInvalidate();
                        }
                        bool retriable = (int)response.StatusCode >= 500 || (int)response.StatusCode == 429;
                        if (!retriable || attempt >= _options.Retries)
                        {
                            throw new WipDmClientException(operation, response.StatusCode, answer);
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

        /// <summary>A failed answer as the pipeline's handlers see it: with the service's error read from its body.</summary>
        private static async Task<Autodesk.Http.HttpResponseException> ToExceptionAsync(HttpResponseMessage response)
        {
            var answer = response.Content == null ? "" : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            ApiError? error = null;
            try
            {
                error = JToken.Parse(answer) is JObject body ? body.ToObject<ApiError>(Serializer) : null;
            }
            catch (JsonException)
            {
                // Not JSON: the failure has no service error.
            }

            return new WipDmException(response, error!);
        }

        public void Dispose() => _http.Dispose();
    }
}
