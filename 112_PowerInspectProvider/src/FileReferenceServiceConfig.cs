/*
 * Gives the framework the configuration of the reference service. It returns the ReferenceService
 * part of the static ProviderConfig.Configuration object, and Properties returns the property list
 * from FileReferenceProviderProperties, which is empty.
 */
using System;

using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;

namespace PowerInspectProvider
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
