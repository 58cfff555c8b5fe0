/*
 * Activates one service identified by a type string, or all of them.
 */
namespace JALVIREX.Providers.gRPC
{
    public interface IServiceActivator
    {
        void Activate(string typeAsString);
        void ActivateAll();
    }
}
