using System.Reflection;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    public static class ServiceCollectionExtension
    {
        /// <summary>
        /// Registers the provider and its configuration on the add-in framework views, which take
        /// their services (and the settings of the configuration assembly) from the service collection.
        /// </summary>
        public static void AddMSOfficeOpenXmlProvider(this IServiceCollection sc, Assembly configurationAssembly)
        {
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ServiceCollection.SetUseServiceCollection();
            JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ServiceCollection.SetAppSettingsConfigurationFileFullPath(configurationAssembly.Location + ".config");
            sc.GetAndAddConfigurationBasedAppSettings(configurationAssembly);
            sc.AddSingleton<IFileOperationProvider, MSOfficeOpenXmlProvider>();
            sc.AddSingleton<IFileOperationProviderConfiguration, MSOfficeOpenXmlProviderConfiguration>();
        }
    }
}
