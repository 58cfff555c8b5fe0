/*
 * Registers this add-in's services in an IServiceCollection. AddSolidWorksProvider runs the full
 * sequence. AddSolidWorksProviderCommon first runs the static culture setup, registers the
 * identity and the common provider services, and returns app settings built from
 * configurationAssembly. AddSolidWorksFileOperationProvider then receives those settings, and the
 * configuration services are added last. The reference and property providers are singletons, so
 * everyone resolving them from one container shares one instance of each, including the stored
 * thumbnail.
 */
using JALVIREX.Addins.FileServices.SolidWorks;
using JALVIREX.AddIns.FileOperationProviders.SolidWorks.FileProperty;
using JALVIREX.AddIns.FileOperationProviders.SolidWorks.FileReference;
using JALVIREX.Common.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;

namespace JALVIREX.AddIns.FileOperationProviders.SolidWorks
{
    public static class ServiceCollectionExtensions
    {
        public static void AddSolidWorksProvider(this IServiceCollection sc, Assembly configurationAssembly)
        {
            var appSettings = sc.AddSolidWorksProviderCommon(configurationAssembly);

            sc.AddSolidWorksFileOperationProvider(appSettings);
            sc.AddSolidWorksFileOperationProviderConfiguration();
        }

        public static IAppSettings AddSolidWorksProviderCommon(this IServiceCollection sc, Assembly configurationAssembly)
        {
            // Runs before any registration, so the culture setup is in place by the time services
            // are built.
            SolidWorksFileOperationProviderStaticInitialization.Initialize();
            // SolidWorksFilePropertyProvider receives this identity through its constructor and
            // takes its ProviderId from it.
            sc.AddSingleton<IProviderIdentity, SolidWorksProviderIdentity>();
            sc.AddProvidersCommon();
            return sc.GetAndAddConfigurationBasedAppSettings(configurationAssembly);
        }

        public static void AddSolidWorksFileOperationProviderConfiguration(this IServiceCollection sc)
        {
            sc.AddFileOperationProviderConfigurationWithReferenceAndPropertyConfigurations();
        }

        public static void AddSolidWorksFileOperationProvider(this IServiceCollection sc, IAppSettings appSettings)
        {
            sc.AddFileOperationProviderWithReferenceAndPropertyServices();
            sc.AddSingleton<IFileReferenceProvider, SolidWorksFileReferenceProvider>();
            sc.AddSingleton<IFilePropertyProvider, SolidWorksFilePropertyProvider>();

            sc.AddSolidWorksFileServices();
        }
    }
}
