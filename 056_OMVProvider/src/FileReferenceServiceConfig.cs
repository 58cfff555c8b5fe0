/*
 * Hands the framework the reference service configuration, read from the static configuration
 * shared by ProviderConfig, and the property list from FileReferenceProviderProperties, which is
 * currently empty.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using r = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace OMVProvider
{
    public class FileReferenceServiceConfig : JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils.FileReferenceServiceConfigurationBase, r.IFileReferenceServiceConfiguration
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
