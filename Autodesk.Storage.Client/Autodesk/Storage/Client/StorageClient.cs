using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Storage.Client.Entities;
using Autodesk.Storage.Client.Responses;
using Newtonsoft.Json;

namespace Autodesk.Storage.Client
{
    /// <summary>
    /// Object storage calls: GET {base}/buckets/{bucketKey}/objects/{objectKey}/details.
    /// </summary>
    public sealed class StorageClient : IStorageClient
    {
        private readonly HttpClient _http;
        private readonly StorageThreeLeggedOptions _options;

        /// <param name="http">A client whose BaseAddress is the service's address, ending in '/'.</param>
        public StorageClient(HttpClient http, StorageThreeLeggedOptions options)
        {
            _http = http ?? throw new ArgumentNullException(nameof(http));
            _options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public async Task<StorageResponse<ObjectDetails>> GetObjectDetailsAsync(GetObjectDetailsRequest request, CancellationToken ct = default)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (string.IsNullOrEmpty(request.BucketKey) || string.IsNullOrEmpty(request.ObjectKey))
            {
                throw new ArgumentException("A bucket key and an object key are needed.", nameof(request));
            }
            var route = $"buckets/{Uri.EscapeDataString(request.BucketKey)}/objects/{Uri.EscapeDataString(request.ObjectKey)}/details";
            using (var message = new HttpRequestMessage(HttpMethod.Get, route))
            {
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
                    if (!response.IsSuccessStatusCode)
                    {
                        if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            _options.DesktopTokenInvalidate();
                        }
                        throw new StorageClientException("GetObjectDetails", response.StatusCode, text);
                    }
                    return new StorageResponse<ObjectDetails>
                    {
                        StatusCode = response.StatusCode,
                        Body = JsonConvert.DeserializeObject<ObjectDetails>(text)!,
                    };
                }
            }
        }

        public void Dispose() => _http.Dispose();
    }
}
