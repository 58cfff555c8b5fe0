/*
 * Registers this assembly's gRPC provider services in the dependency injection container, all as
 * singletons. AddProvidersGrpc covers the factories, the core callback wrappers and the activation
 * pieces. The two file operation methods are separate, and each adds a factory plus a startup
 * registerer. Every registerer is added under ICreateOnStartup, so several can coexist and each
 * fills the registry when constructed.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Common.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.gRPC.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.Providers.gRPC
{
    public static class ServiceCollectionExtensions
    {
        public static void AddProvidersGrpc(this IServiceCollection sc)
        {
            sc.AddProvidersGrpcFactories();
            sc.AddCallbacksToCore();
            sc.AddServiceActivator();
        }

        public static void AddProvidersGrpcFactories(this IServiceCollection sc)
        {
            sc.AddProtobufs();

            sc.AddSingleton<IFileOperationProviderTypesFactory, FileOperationProviderTypesFactory>();
            sc.AddSingleton<IInitializationContextFactory, InitializationContextFactory>();
        }

        private static void AddCallbacksToCore(this IServiceCollection sc)
        {
            sc.AddSingleton<ILogger, LoggerWrapper>();
            sc.AddSingleton<JALVIREX.AddIns.Contracts.IConfigurationService, ConfigurationServiceWrapper>();
            sc.AddSingleton<ICoreCallback, CoreCallbackWrapper>();
        }

        private static void AddServiceActivator(this IServiceCollection sc)
        {
            sc.AddSingleton<IServiceBinder, GenericBinder>();
            // Activator is registered under both interfaces it implements. Registerers fill it
            // through IServiceRegistry, and activation reads it through IServiceActivator.
            sc.AddSingleton<IServiceActivator, IServiceRegistry, Activator>();
            sc.AddSingleton<IProvidersGrpcFactory, ProvidersGrpcFactory>();
            sc.AddSingleton<ICreateOnStartup, ProvidersServiceRegisterer>();
        }

        public static void AddProvidersGrpcFileOperationProviderConfiguration(this IServiceCollection sc)
        {
            sc.AddSingleton<IFileOperationProviderConfigurationFactory, FileOperationProviderConfigurationFactory>();
            // The factory registration must come with the registerer, because the registerer's
            // constructor needs IFileOperationProviderConfigurationFactory.
            sc.AddSingleton<ICreateOnStartup, FileOperationProviderConfigurationServiceRegisterer>();
        }

        public static void AddProvidersGrpcFileOperationProvider(this IServiceCollection sc)
        {
            sc.AddSingleton<IFileOperationProviderFactory, FileOperationProviderFactory>();
            // FileOperationProviderFactory's constructor also needs IFileOperationProvider and
            // IProviderStopper, which this method does not register.
            sc.AddSingleton<ICreateOnStartup, FileOperationProviderServiceRegisterer>();
        }
    }
}
