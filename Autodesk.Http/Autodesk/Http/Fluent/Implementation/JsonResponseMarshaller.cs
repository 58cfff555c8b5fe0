using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Autodesk.Http.Fluent.Implementation
{
    /// <summary>
    /// Reads a successful response's JSON body into <see cref="JsonResponse{T}.Body"/>; override
    /// <see cref="MarshalAsync"/> for bodies of more than one shape.
    /// </summary>
    public class JsonResponseMarshaller<T>
    {
        public async Task<JsonResponse<T>> CreateAsync(HttpResponseMessage input, CancellationToken ct)
        {
            var output = new JsonResponse<T>();
            await MarshalAsync(output, input, ct).ConfigureAwait(false);
            return output;
        }

        protected virtual async Task MarshalAsync(JsonResponse<T> output, HttpResponseMessage input, CancellationToken ct)
        {
            var text = await input.Content.ReadAsStringAsync().ConfigureAwait(false);
            output.Body = JsonConvert.DeserializeObject<T>(text);
        }
    }
}
