/*
 * Registers the add-in protobuf factories in a service collection, each as a singleton.
 */
using JALVIREX.AddIns.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddIns.Protobufs
{
    public static class ServiceCollectionExtensions
    {
        public static void AddProtobufs(this IServiceCollection sc)
        {
            // One ProtobufFactory, and so one shared Empty, per container.
            sc.AddSingleton<IProtobufFactory, ProtobufFactory>();
            sc.AddSingleton<IContractToProtobufFactory, ContractToProtobufFactory>();
            sc.AddSingleton<IAddInFactory, AddInFactory>();
        }
    }
}
