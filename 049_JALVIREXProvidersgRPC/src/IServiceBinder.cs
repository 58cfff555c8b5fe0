/*
 * Contract binding a service passed as a plain object, so any type compiles.
 */
namespace JALVIREX.Providers.gRPC
{
    interface IServiceBinder
    {
        void BindService(object objectToBind);
    }
}
