/*
 * Links the reference service to the shared provider settings: its configuration is read from the
 * static ProviderConfig.Configuration, and its properties come from
 * FileReferenceProviderProperties, which is empty.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace VREDProvider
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
