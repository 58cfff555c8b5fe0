#nullable disable

using System.Reflection;
using JALVIREX.Providers.Contracts;
using JALVIREX.Common.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers;
using JALVIREX.AddIns.FileOperationProviders.OMV.FileReference;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddIns.FileOperationProviders.OMV
{
    /// <summary>
    /// Generated class for the OMV provider. Use these extension methods to add necessary services 
    /// </summary>
    public static class ServiceCollectionExtension
    {
        /// <summary>
        /// Adds all required services to the library, including the provider identity and core services.
        /// Call this method if you intend to use the whole OMV provider.
        /// </summary>
        /// <param name="configurationAssembly">Assembly should be the executable process, which load the whole system</param>
        /// <seealso cref="AddOMVProviderCommon"/>
        public static void AddOMVProvider(this IServiceCollection sc, Assembly configurationAssembly)
        {
            // common and identity
            sc.AddOMVProviderCommon(configurationAssembly);

            // provider
            sc.AddOMVFileOperationProvider();

            // config providers (for live editing)
            sc.AddOMVFileOperationProviderConfiguration();
        }

        /// <summary>
        /// Adds the required services to the library, including the provider identity and core services.
        /// Call this method to add the required services, but before using the library you also need to add provider functionality,
        /// via <see cref="AddOMVFileOperationProvider"/> .
        /// </summary>
        /// <param name="configurationAssembly">Assembly should be the executable process, which load the whole system</param>
        /// <seealso cref="AddOMVFileOperationProvider"/>
        /// <seealso cref="AddOMVProvider"/>
        public static IAppSettings AddOMVProviderCommon(this IServiceCollection sc, Assembly configurationAssembly)
        {
            // Provider identity
            sc.AddSingleton<IProviderIdentity, OMVProviderIdentity>();

            // Provider common services
            sc.AddProvidersCommon();

            // Settings
            return sc.GetAndAddConfigurationBasedAppSettings(configurationAssembly);
        }

        /// <summary>
        /// Adds the configuration services of the provider
        /// <seealso cref="AddOMVProviderCommon"/>
        /// </summary>
        public static void AddOMVFileOperationProviderConfiguration(this IServiceCollection sc)
        {
            // This adds the configuration side of the shared file operation and file reference
            // services. It is meant for live editing and is separate from the functional
            // registration below.
            sc.AddFileOperationProviderConfiguration();
            sc.AddFileReferenceServiceConfiguration();
        }

        /// <summary>
        /// Adds the main provider functionality, which consists of FileReferenceService and IFileReferenceProvider
        /// <seealso cref="AddOMVProviderCommon"/>
        /// </summary>
        public static void AddOMVFileOperationProvider(this IServiceCollection sc)
        {
            // The shared services are registered here, and the OMV-specific IFileReferenceProvider
            // is registered after them. FileReferenceService can only resolve this provider once
            // both registrations have been made.
            sc.AddFileOperationProvider();
            sc.AddFileReferenceService();
            // This is a singleton, so one instance serves every request. FileReferenceProvider
            // holds only the injected factory, so it keeps no state between calls.
            sc.AddSingleton<IFileReferenceProvider, FileReferenceProvider>();
        }
    }
}
