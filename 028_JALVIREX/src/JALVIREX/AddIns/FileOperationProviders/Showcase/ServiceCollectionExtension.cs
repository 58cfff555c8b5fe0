/*
 * Registers the provider's services in a dependency-injection container. The entry method runs the
 * shared setup, then the file-operation services, then their configuration, and each step
 * delegates to shared extension methods.
 */
using System.Reflection;
using JALVIREX.Common.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddIns.FileOperationProviders.Showcase
{
    public static class ServiceCollectionExtension
    {
        public static void AddShowcaseProvider(this IServiceCollection sc, Assembly configurationAssembly)
        {
            sc.AddShowcaseProviderCommon(configurationAssembly);
            sc.AddShowcaseFileOperationProvider();
            sc.AddShowcaseFileOperationProviderConfiguration();
        }

        private static IAppSettings AddShowcaseProviderCommon(this IServiceCollection sc, Assembly configurationAssembly)
        {
            // Because the identity is a singleton, it and the icon bytes its constructor loads are
            // created once per container.
            sc.AddSingleton<IProviderIdentity, ShowcaseProviderIdentity>();
            sc.AddProvidersCommon();
            return sc.GetAndAddConfigurationBasedAppSettings(configurationAssembly);
        }

        public static void AddShowcaseFileOperationProviderConfiguration(this IServiceCollection sc)
        {
            sc.AddFileOperationProviderConfiguration();
            sc.AddFileReferenceServiceConfiguration();
        }

        public static void AddShowcaseFileOperationProvider(this IServiceCollection sc)
        {
            sc.AddFileOperationProvider();
            sc.AddFileReferenceService();
            // Registered as a singleton, so one provider instance and its injected factory serve
            // every reference request.
            sc.AddSingleton<IFileReferenceProvider, FileReference.FileReferenceProvider>();
        }
    }
}
