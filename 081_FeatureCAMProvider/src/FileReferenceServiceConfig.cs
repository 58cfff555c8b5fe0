/*
 * Configures the reference service. It hands the host the ReferenceService settings from the
 * static configuration held by ProviderConfig, and the empty property list from
 * FileReferenceProviderProperties.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;

namespace FeatureCAMProvider
{
  public class FileReferenceServiceConfig : FileReferenceServiceConfigurationBase, IFileReferenceServiceConfiguration
  {
    protected override JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils.FileReferenceServiceConfig GetFileReferenceServiceConfiguration()
    {
      return ProviderConfig.Configuration.ReferenceService;
    }

    public override ProviderProperty[] Properties()
    {
      return FileReferenceProviderProperties.Array;
    }
  }
}
