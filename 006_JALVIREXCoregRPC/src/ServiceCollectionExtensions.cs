/*
 * Registers the gRPC add-in infrastructure with dependency injection: exception classification,
 * add-in info, stores, process creation, add-in, initialization-context and core-service
 * factories, all as singletons, plus the protobuf services.
 */
using JALVIREX.Common.Utils;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Common.Contracts.AddIns;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.gRPC.AddIn;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.Core.gRPC;

public static class ServiceCollectionExtensions
{
    public static void AddGRPCAddIn(this IServiceCollection sc)
    {
        sc.AddSingleton<IAddInExceptions, AddInExceptions>();
        sc.AddSingleton<IAddInInfoRepository, AddInInfoRepository>();
        sc.AddSingleton<IAddInStoreFactory, AddInStoreFactory>();
        sc.AddSingleton<IAddInProcessFactory, AddInProcessFactory>();
        sc.AddSingleton<ICoreAddInFactory, CoreAddInFactory>();
        sc.AddSingleton<IInitializationContextFactory, InitializationContextFactory>();
        sc.AddSingleton<ICoreServiceFactory, CoreServiceFactory>();
        // Protobuf registrations are needed by factories above, which take IProtobufFactory in
        // their constructors.
        sc.AddProtobufs();
    }
}
