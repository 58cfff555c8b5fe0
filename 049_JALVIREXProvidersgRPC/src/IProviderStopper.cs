/*
 * Contract with a single parameterless, void Stop method for providers.
 */
namespace JALVIREX.Providers.gRPC
{
    public interface IProviderStopper
    {
        void Stop();
    }
}
