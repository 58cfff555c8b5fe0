using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.HttpClient.Common.Exceptions
{
    /// <summary>
    /// Builds <see cref="AutodeskHttpResponseException"/>s from failed responses. The error body may be
    /// a single error object (title, detail, code) or carry an "errors" array whose first entry is used.
    /// </summary>
    public static class AutodeskExceptionBuilder
    {
        public static async Task<Exception> GetExceptionAsync(string clientName, HttpResponseMessage response)
        {
            string payload = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            ReadError(payload, out var title, out var detail, out var code);
            return new AutodeskHttpResponseException(clientName, response.RequestMessage?.RequestUri, payload, response.StatusCode,
                title ?? response.ReasonPhrase, detail, code);
        }

        public static AutodeskHttpResponseException CreateResponseExceptionForInvalidResponse(string clientName, HttpResponseMessage response, string responsePayload, Exception innerException)
        {
            return new AutodeskHttpResponseException(clientName, response.RequestMessage?.RequestUri, responsePayload, response.StatusCode,
                "Invalid response", $"The response could not be read: {innerException.Message}", null, innerException);
        }

        private static void ReadError(string payload, out string title, out string detail, out string code)
        {
            title = detail = code = null;
            if (string.IsNullOrWhiteSpace(payload))
            {
                return;
            }

            try
            {
                var token = JToken.Parse(payload);
                var error = token is JObject obj && obj["errors"] is JArray errors ? errors.FirstOrDefault() as JObject : token as JObject;
                if (error == null)
                {
                    return;
                }

                title = (string)(error["title"] ?? error["message"]);
                detail = (string)(error["detail"] ?? error["developerMessage"] ?? error["reason"]);
                code = (string)(error["code"] ?? error["errorCode"] ?? error["internalErrorCode"]);
            }
            catch (JsonException)
            {
                detail = payload;
            }
        }
    }
}
