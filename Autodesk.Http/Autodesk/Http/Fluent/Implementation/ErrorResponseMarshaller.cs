using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Autodesk.Http.Fluent.Implementation
{
    /// <summary>
    /// Fills a <typeparamref name="T"/> from a response, also from a failed one that the failure factory let
    /// through: headers first, then the body (by default its JSON is read into the object).
    /// </summary>
    public class ErrorResponseMarshaller<T>
        where T : RestResponse, new()
    {
        public async Task<T> CreateAsync(HttpResponseMessage input, CancellationToken ct)
        {
            var output = new T();
            MarshalHeaders(output, input);
            await MarshalAsync(output, input, ct).ConfigureAwait(false);
            return output;
        }

        protected virtual void MarshalHeaders(T output, HttpResponseMessage input)
        {
        }

        protected virtual async Task MarshalAsync(T output, HttpResponseMessage input, CancellationToken ct)
        {
            var text = input.Content == null ? null : await input.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!string.IsNullOrWhiteSpace(text))
            {
                JsonConvert.PopulateObject(text, output);
            }
        }
    }
}
