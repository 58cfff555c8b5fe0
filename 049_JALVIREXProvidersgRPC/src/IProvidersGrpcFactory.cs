/*
 * Factory contract whose one method returns a ProviderProcessService from ServiceImplementations.
 */
using JALVIREX.Providers.gRPC.ServiceImplementations;

namespace JALVIREX.Providers.gRPC
{
    interface IProvidersGrpcFactory
    {
        ProviderProcessService CreateProviderProcessService();
    }
}
