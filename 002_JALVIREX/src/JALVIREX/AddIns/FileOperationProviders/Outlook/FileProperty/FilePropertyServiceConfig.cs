/*
 * Adapts the framework's file property configuration base class to the Outlook provider. Its two
 * overrides supply the file property service settings, read from the static Outlook provider
 * configuration, and the provider property list, which is empty.
 */
#region Using Directives

using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;
using File = System.IO.File;

#endregion

namespace JALVIREX.AddIns.FileOperationProviders.Outlook.FileProperty
{
  /// <summary>
  /// Configuration parameters for this Service Provider Plug-in
  /// </summary>
  public class FilePropertyServiceConfig : FilePropertyServiceConfigurationBase
  {
    protected override JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceConfig GetFilePropertyServiceConfiguration()
    {
      // The value comes from one static ProviderConfiguration instance, so every
      // FilePropertyServiceConfig object sees the same settings.
      return OutlookProviderConfiguration.Configuration.FilePropertyService;
    }

    protected override ProviderProperty[] GetProviderProperties()
    {
      return FilePropertiesProviderProperties.Array;
    }
  }
}
