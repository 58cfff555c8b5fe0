using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.Http.Fluent.Implementation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Http.DevPortal
{
    /// <summary>
    /// Recognises errors raised by the API gateway itself (a body of the form
    /// {"fault":{"faultstring":...,"detail":{"errorcode":...}}}) rather than by the service behind it.
    /// </summary>
    public static class ApigeeErrorParsing
    {
        /// <returns>The gateway's error as an exception, or null when the body is not a gateway fault.</returns>
        public static async Task<FluentRestException> TryCreateApigeeException(HttpResponseMessage http)
        {
            var body = http.Content == null ? null : await http.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(body))
            {
                return null;
            }

            try
            {
                if (JToken.Parse(body) is JObject root && root["fault"] is JObject fault)
                {
                    var message = (string)fault["faultstring"] ?? "API gateway error";
                    var code = (string)fault["detail"]?["errorcode"];
                    return new FluentRestException(http, $"{message}, HTTP status: {(int)http.StatusCode}", code ?? message);
                }
            }
            catch (JsonException)
            {
            }

            return null;
        }
    }
}
