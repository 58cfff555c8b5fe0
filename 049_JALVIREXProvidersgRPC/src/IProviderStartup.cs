/*
 * Startup contract pairing a synchronous Start with an awaitable WaitForStop Task.
 */
using System.Threading.Tasks;

namespace JALVIREX.Providers.gRPC
{
    public interface IProviderStartup
    {
        void Start();
        Task WaitForStop();
    }
}
