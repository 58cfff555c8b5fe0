/*
 * Connects the framework's file-property configuration base to this provider's data. It takes its
 * section from the shared static _3dsMaxProviderConfiguration.Configuration, and its property list
 * from FilePropertyProviderProperties, which is empty.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;
using System;

namespace JALVIREX.AddIns.FileOperationProviders._3dsMax.FileProperty
{
    public class FilePropertyServiceConfig : FilePropertyServiceConfigurationBase
    {
        protected override JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils.FilePropertyServiceConfig GetFilePropertyServiceConfiguration()
        {
            // Returns the section of the single static Configuration instance, not a copy.
            return _3dsMaxProviderConfiguration.Configuration.FilePropertyService;
        }

        /// <summary>
        /// Provider exposes the ProviderProperty declared in FilePropertyProviderProperties.
        /// </summary>
        protected override ProviderProperty[] GetProviderProperties() => FilePropertyProviderProperties.Array;
    }
}
