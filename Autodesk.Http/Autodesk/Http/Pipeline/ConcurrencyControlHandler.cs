using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// Lets at most the given number of requests be in flight at once; the others wait their turn.
    /// </summary>
    public sealed class ConcurrencyControlHandler : DelegatingHandler
    {
        private readonly SemaphoreSlim _slots;

        public ConcurrencyControlHandler(int concurrencyLimit)
        {
            _slots = new SemaphoreSlim(concurrencyLimit < 1 ? 1 : concurrencyLimit);
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            await _slots.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                _slots.Release();
            }
        }
    }
}
