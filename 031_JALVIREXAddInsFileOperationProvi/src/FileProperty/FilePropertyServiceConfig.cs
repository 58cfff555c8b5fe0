/*
 * Hands the framework base its two inputs. The file property settings come from the shared
 * AliasProviderConfiguration.Configuration, and the property list comes from
 * FilePropertyProviderProperties.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using System;

namespace JALVIREX.AddIns.FileOperationProviders.Alias.FileProperty
{
    public class FilePropertyServiceConfig : FilePropertyServiceConfigurationBase
    {
        protected override JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceConfig GetFilePropertyServiceConfiguration()
        {
            // Reads through the static shared configuration, so every instance of this class
            // resolves to the same settings object.
            return AliasProviderConfiguration.Configuration.FilePropertyService;
        }

        protected override ProviderProperty[] GetProviderProperties()
        {
            return FilePropertyProviderProperties.Array;
        }

    }
}
