/*
 * Gives the reference service its settings from the shared static ProviderConfig.Configuration and
 * exposes the empty property list from FileReferenceProviderProperties. ProviderConfig creates a
 * new instance on each read of its FileReferenceServiceConfiguration.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using FileOperationProviders = JALVIREX.AddInFramework.FileOperationProviders;

namespace PowerMillProvider
{
    public class FileReferenceServiceConfig : FileReferenceServiceConfigurationBase, IFileReferenceServiceConfiguration
    {
        protected override FileOperationProviders.ProviderViews.ReferenceUtils.FileReferenceServiceConfig GetFileReferenceServiceConfiguration()
        {
            return ProviderConfig.Configuration.ReferenceService;
        }

        public override FileOperationProviders.ProviderViews.ProviderProperty[] Properties()
        {
            return FileReferenceProviderProperties.Array;
        }
    }
}
