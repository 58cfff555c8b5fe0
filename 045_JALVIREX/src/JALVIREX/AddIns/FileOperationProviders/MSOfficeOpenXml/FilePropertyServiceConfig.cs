using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    /// <summary>
    /// File property service settings, read from the provider's shared configuration.
    /// </summary>
    public class FilePropertyServiceConfig : FilePropertyServiceConfigurationBase
    {
        protected override JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceConfig GetFilePropertyServiceConfiguration()
        {
            return MSOfficeOpenXmlProviderConfiguration.Configuration.FilePropertyService;
        }
    }
}
