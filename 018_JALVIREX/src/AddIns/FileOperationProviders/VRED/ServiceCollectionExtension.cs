/*
 * Registers the provider with a dependency-injection container. AddVREDProvider runs the common
 * setup, then the file operation services, then their configuration. AddVREDProvider discards the
 * app settings that AddVREDProviderCommon returns, so callers that need them must call the common
 * step directly.
 */
namespace JALVIREX.AddIns.FileOperationProviders.VRED
{
    using System.Reflection;
    using JALVIREX.Common.Contracts;
    using Microsoft.Extensions.DependencyInjection;

    public static class ServiceCollectionExtension

    {
        public static void AddVREDProvider(this IServiceCollection sc, Assembly configurationAssembly)
        {
            AddVREDProviderCommon(sc, configurationAssembly);
			AddVREDFileOperationProvider(sc);
            AddVREDFileOperationProviderConfiguration(sc);
        }

        public static IAppSettings AddVREDProviderCommon(this IServiceCollection sc, Assembly configurationAssembly)
        {
            // Because this is a singleton, the host sees one identity instance, and all its values
            // come from Identity.
            sc.AddSingleton<JALVIREX.Providers.Contracts.IProviderIdentity, VREDProviderIdentity>();

            JALVIREX.Providers.ServiceCollectionExtensions.AddProvidersCommon(sc);
            return JALVIREX.Common.Utils.AppSettingsServiceCollectionExtensions.GetAndAddConfigurationBasedAppSettings(sc, configurationAssembly);
        }

        public static void AddVREDFileOperationProviderConfiguration(this IServiceCollection sc)
        {

            JALVIREX.Providers.ServiceCollectionExtensions.AddFileOperationProviderConfiguration(sc);            
            JALVIREX.Providers.ServiceCollectionExtensions.AddFileReferenceServiceConfiguration(sc);
                        
        }

        public static void AddVREDFileOperationProvider(this IServiceCollection sc)
        {

            JALVIREX.Providers.ServiceCollectionExtensions.AddFileOperationProvider(sc);
            
            JALVIREX.Providers.ServiceCollectionExtensions.AddFileReferenceService(sc);
            
			// As a singleton, one FileReferenceProvider serves every call. It keeps only the
			// factory in a field and creates a Crypt per call, so calls never share cipher state.
			// The container must also be able to supply an IFileOperationProviderTypesFactory for
			// its constructor.
			sc.AddSingleton<JALVIREX.Providers.Contracts.IFileReferenceProvider,JALVIREX.AddIns.FileOperationProviders.VRED.FileReference.FileReferenceProvider>();
			
        }

        
    }
}
