namespace Autodesk.Forge.Model.Derivative.Client.Entities
{
    using System.IO;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using Bubble;
    using Http.Fluent.Implementation;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    ///     Response marshaller for converting manifest.json into <see cref="Bubble.Manifest"/>.
    /// </summary>
    public class ManifestResponseMarshaller : JsonResponseMarshaller<Bubble.Manifest>
    {
        /// <summary>
        /// Marshals the model derivative design data.
        /// </summary>
        /// <param name="output"><see cref="Http.Fluent.JsonResponse{TResult}"/> with body being the manifest.</param>
        /// <param name="input">The response from Model Derivative.</param>
        /// <param name="ct">Token to cancel the operation.</param>
        protected override async Task MarshalAsync(Http.Fluent.JsonResponse<Bubble.Manifest> output,
            HttpResponseMessage input, CancellationToken ct)
        {
            // The whole body is loaded into a JObject before parsing, so memory grows with the
            // size of the manifest.
            using (Stream stream = await input.Content.ReadAsStreamAsync().ConfigureAwait(false))
            using (var jreader = new JsonTextReader(new StreamReader(stream)))
            {
                // Invalid or non-object JSON throws here, and that error propagates to the caller
                // of GetManifest.
                var obj = JObject.Load(jreader);
                output.Body = Bubble.Manifest.FromJson(obj);
            }
        }
    }
}
