/*
 * Mirrors the property-side config for references. Reference settings come from the shared
 * AliasProviderConfiguration.Configuration, and the property list comes from
 * FileReferenceProviderProperties.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace JALVIREX.AddIns.FileOperationProviders.Alias.FileReference
{
    public class FileReferenceServiceConfig : FileReferenceServiceConfigurationBase
    {
        protected override JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils.FileReferenceServiceConfig GetFileReferenceServiceConfiguration()
        {
            return AliasProviderConfiguration.Configuration.ReferenceService;
        }

        /// <summary>
        /// Public, unlike GetProviderProperties on the property side, so callers can read this list
        /// directly.
        /// </summary>
        public override ProviderProperty[] Properties()
        {
            return FileReferenceProviderProperties.Array;
        }
    }
}
