using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent;
using Autodesk.Http.Fluent.Implementation;

namespace Autodesk.FileTransfer.Client.S3Service.Responses
{
    /// <summary>
    /// Hands a storage download's body over as a stream, with its disposition and range headers.
    /// </summary>
    internal class StreamResponseMarshaller : IStreamResponseMarshaller
    {
        public async Task<StreamResponse> MarshalAsync(HttpResponseMessage input, CancellationToken cancellationToken)
        {
            return new StreamResponse
            {
                ContentStream = await input.Content.ReadAsStreamAsync().ConfigureAwait(false),
                ContentDisposition = input.Content.Headers.ContentDisposition,
                ContentRange = input.Content.Headers.ContentRange,
                ETag = input.Headers.ETag,
            };
        }
    }
}
