/*
 * Registers the PowerMill provider in a dependency injection container. It adds identity and
 * shared provider services first, then the file operation and file reference services with
 * FileReferenceProvider as the IFileReferenceProvider, then their configuration.
 */
using JALVIREX.Common.Utils;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;

namespace JALVIREX.AddIns.FileOperationProviders.PowerMill
{
    public static class ServiceCollectionExtensions
    {
        public static void AddPowerMillProvider(this IServiceCollection sc, Assembly configurationAssembly)
        {
            AddPowerMillProviderCommon(sc, configurationAssembly);
            AddPowerMillFileOperationProvider(sc);
            AddPowerMillFileOperationProviderConfiguration(sc);
        }

        /// <summary>
        /// Returns the app settings built from configurationAssembly by
        /// GetAndAddConfigurationBasedAppSettings; AddPowerMillProvider discards them.
        /// </summary>
        public static JALVIREX.Common.Contracts.IAppSettings AddPowerMillProviderCommon(this IServiceCollection sc, Assembly configurationAssembly)
        {
            sc.AddSingleton<IProviderIdentity, PowerMillProviderIdentity>();
            sc.AddProvidersCommon();
            return sc.GetAndAddConfigurationBasedAppSettings(configurationAssembly);
        }

        public static void AddPowerMillFileOperationProviderConfiguration(this IServiceCollection sc)
        {
            sc.AddFileOperationProviderConfiguration();
            sc.AddFileReferenceServiceConfiguration();
        }

        public static void AddPowerMillFileOperationProvider(this IServiceCollection sc)
        {
            sc.AddFileOperationProvider();
            sc.AddFileReferenceService();
            // Singleton: one instance, and so one pair of id counters, serves every call the
            // container routes to it.
            sc.AddSingleton<IFileReferenceProvider, FileReference.FileReferenceProvider>();
        }
    }
}
