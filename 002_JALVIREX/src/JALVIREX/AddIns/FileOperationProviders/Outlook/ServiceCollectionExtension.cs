using System.Reflection;
using JALVIREX.Common.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddIns.FileOperationProviders.Outlook
{
    public static class ServiceCollectionExtension
    {
        /// <summary>
        /// Registers identity and shared services first, then the operation provider, then its
        /// configuration.
        /// </summary>
        public static void AddOutlookProvider(this IServiceCollection sc, Assembly configurationAssembly)
        {
            // The returned settings object is not needed here.
            _ = sc.AddOutlookProviderCommon(configurationAssembly);

            sc.AddOutlookFileOperationProvider();
            sc.AddOutlookFileOperationProviderConfiguration();
        }
        /// <summary>
        /// Add service to container which will also handles AppSettings config updates
        /// </summary>
        /// <param name="sc"></param>
        /// <param name="configurationAssembly">Configuration Assembly</param>
        public static IAppSettings AddOutlookProviderCommon(this IServiceCollection sc, Assembly configurationAssembly)
        {
            // Singleton, so every consumer shares one identity instance.
            _ = sc.AddSingleton<IProviderIdentity, OutlookProviderIdentity>();

            sc.AddProvidersCommon();

            /* this will update AppSetting from Configuration Assembly and register updated AppSetting types */
            return sc.GetAndAddConfigurationBasedAppSettings(configurationAssembly);
        }
        /// <summary>
        /// Configuration side of the provider, kept apart so a host can register it without the
        /// execution services.
        /// </summary>
        public static void AddOutlookFileOperationProviderConfiguration(this IServiceCollection sc)
        {
            sc.AddFileOperationProviderConfiguration();
            sc.AddFilePropertyServiceConfiguration();
        }

        /// <summary>
        /// Add service to container which are needed for public interface service objects execution 
        /// in process
        /// </summary>
        /// <param name="sc"></param>
        public static void AddOutlookFileOperationProvider(this IServiceCollection sc)
        {
            sc.AddFileOperationProvider();

            /* this will register type declared by attribute converter and customdeserializer */
            sc.AddFilePropertyService();

            // Only this registration binds the Outlook reader; the calls above add the shared
            // infrastructure it depends on.
            _ = sc.AddSingleton<IFilePropertyProvider, FileProperty.FilePropertyProvider>();
        }
    }
}
