/*
 * Registers the providers' services as singletons with Microsoft.Extensions.DependencyInjection
 * through extension methods on IServiceCollection. The combined methods call the single-service
 * methods in a fixed order: operation provider, then reference service, then property service, and
 * the same order for their configurations. AddProvidersCommon always pulls in
 * AddProviderForLegacyMAFProvider. A caller who also calls that public method adds the group a
 * second time, and for the standard AddSingleton the most recent registration is the one a single
 * resolve returns.
 */
using JALVIREX.Common.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Log;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.Providers
{
    public static class ServiceCollectionExtensions
    {
        public static void AddProvidersCommon(this IServiceCollection sc)
        {
            // Registered by its concrete type only, so it is resolved by class, not through an
            // interface.
            sc.AddSingleton<EnableCrashReportDialogBasedOnSettings>();
            sc.AddSingleton<ICreateOnStartup, CreateOnStartup>();
            sc.AddSingleton<IImageUtils, ImageUtils>();

            // Every common setup includes the legacy group, so ProviderContext, its factory and
            // logging are always present after this call.
            AddProviderForLegacyMAFProvider(sc);
        }

        public static void AddFileOperationProviderWithReferenceAndPropertyServices(this IServiceCollection sc)
        {
            AddFileOperationProvider(sc);
            AddFileReferenceService(sc);
            AddFilePropertyService(sc);
        }

        public static void AddFileOperationProvider(this IServiceCollection sc)
        {
            // AddIns.Contracts resolves through the enclosing JALVIREX namespace, so this is
            // JALVIREX.AddIns.Contracts.IFileOperationProvider.
            sc.AddSingleton<AddIns.Contracts.IFileOperationProvider, FileOperationProvider>();
        }

        public static void AddFileReferenceService(this IServiceCollection sc)
        {
            sc.AddSingleton<AddIns.Contracts.IFileReferenceService, FileReferenceService>();
            // Going by its type arguments, this two-interface overload exposes
            // FileReferenceServiceEvents both as the public events interface and as the invoker
            // interface.
            sc.AddSingleton<AddIns.Contracts.IFileReferenceServiceEvents, IFileReferenceServiceEventsInvoker, FileReferenceServiceEvents>();
        }

        public static void AddFilePropertyService(this IServiceCollection sc)
        {
            sc.AddSingleton<AddIns.Contracts.IFilePropertyService, FilePropertyService>();
            sc.AddSingleton<IFilePropertyUtility, FilePropertyUtility>();
        }

        public static void AddFileOperationProviderConfigurationWithReferenceAndPropertyConfigurations(this IServiceCollection sc)
        {
            AddFileOperationProviderConfiguration(sc);
            AddFileReferenceServiceConfiguration(sc);
            AddFilePropertyServiceConfiguration(sc);
        }

        public static void AddFileOperationProviderConfiguration(this IServiceCollection sc)
        {
            sc.AddSingleton<IProviderConfig, ProviderConfig>();
            sc.AddSingleton<IProviderConfiguration, ProviderConfiguration>();
            // ProviderContext's constructor needs this interface, so this method must be called on
            // the same collection before a ProviderContext is resolved.
            sc.AddSingleton<AddIns.Contracts.IFileOperationProviderConfiguration, FileOperationProviderConfiguration>();
            sc.AddSingleton<ICfgHelper, CfgHelper>();
        }

        public static void AddFileReferenceServiceConfiguration(this IServiceCollection sc)
        {
            sc.AddSingleton<AddIns.Contracts.IFileReferenceServiceConfiguration, FileReferenceServiceConfiguration>();
        }

        public static void AddFilePropertyServiceConfiguration(this IServiceCollection sc)
        {
            sc.AddSingleton<AddIns.Contracts.IFilePropertyServiceConfiguration, FilePropertyServiceConfiguration>();
        }

        /// <summary>
        /// Adding the provider in this way will make for the best sequencing when the addin brokers are doing their thing.
        /// </summary>
        public static void AddProviderForLegacyMAFProvider(this IServiceCollection sc)
        {
            // ProviderContext also needs IProviderTypesFactory, registered on the next line.
            // IFileOperationProviderConfiguration is registered only by
            // AddFileOperationProviderConfiguration, not by this method.
            sc.AddSingleton<IProviderContext, IProviderContextInitialization, ProviderContext>();
            sc.AddSingleton<IProviderTypesFactory, ProviderTypesFactory>();
            // Registered by concrete type only, so it is separate from the ILogging singleton
            // below.
            sc.AddSingleton<NullLogger>();
            // ProviderTypesFactory takes ILogging, so this Logging instance is what it passes to
            // the objects it creates.
            sc.AddSingleton<ILogging, ILoggerInitialization, Logging>();
            // Here the initialization interface is listed before the service interface, the
            // reverse of the ProviderContext line. The implementation is
            // BlockFilterCfgMgrInitialization, not the BlockFilterCfgMgr that ProviderTypesFactory
            // creates.
            sc.AddSingleton<IBlockFilterCfgMgrInitialization, IBlockFilterCfgMgr, BlockFilterCfgMgrInitialization>();
        }
    }
}
