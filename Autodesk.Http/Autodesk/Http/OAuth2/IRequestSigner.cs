using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.Http.OAuth2
{
    /// <summary>
    /// Puts the credentials on a request; Invalidate drops them after the service refused them.
    /// </summary>
    public interface IRequestSigner
    {
        Task SignAsync(HttpRequestMessage request, CancellationToken cancellationToken);

        void Invalidate();
    }
}
