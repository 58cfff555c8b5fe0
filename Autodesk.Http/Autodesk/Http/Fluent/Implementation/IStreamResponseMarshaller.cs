using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.Http.Fluent.Implementation
{
    /// <summary>
    /// Turns a successful response into a <see cref="StreamResponse"/>.
    /// </summary>
    public interface IStreamResponseMarshaller
    {
        Task<StreamResponse> MarshalAsync(HttpResponseMessage input, CancellationToken cancellationToken);
    }
}
