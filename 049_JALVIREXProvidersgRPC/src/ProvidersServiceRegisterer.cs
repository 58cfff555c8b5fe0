/*
 * Registers a newly created provider process service with the service registry under
 * IProviderProcess, doing all its work in the constructor so it runs when the container creates
 * it.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts;
using JALVIREX.Providers.gRPC.ServiceImplementations;

namespace JALVIREX.Providers.gRPC
{
    internal sealed class ProvidersServiceRegisterer : ServiceRegistererBase, ICreateOnStartup
    {
        public ProvidersServiceRegisterer(IServiceRegistry registry, IProvidersGrpcFactory providersGrpcFactory)
        {
            ProviderProcessService providerProcessService = providersGrpcFactory.CreateProviderProcessService();
            registry.Register<IProviderProcess>(providerProcessService);
        }
    }
}
