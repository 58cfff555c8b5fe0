/*
 * Connects the framework's reference configuration base to this provider. It returns the
 * ReferenceService section of the shared static Configuration and publishes the empty list from
 * FileReferenceProviderProperties. _3dsMaxProviderConfiguration creates a new instance each time
 * its FileReferenceServiceConfiguration is read.
 */
using JALVIREX.AddIns.FileOperationProviders._3dsMax.FileProperty;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using System;

namespace JALVIREX.AddIns.FileOperationProviders._3dsMax.FileReference
{
    public class FileReferenceServiceConfig : FileReferenceServiceConfigurationBase
    {
        protected override JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils.FileReferenceServiceConfig GetFileReferenceServiceConfiguration()
        {
            // Every instance returns the same section object, so changes to it are seen by all
            // readers.
            return _3dsMaxProviderConfiguration.Configuration.ReferenceService;
        }

        /// <summary>
        /// Provider exposes the ProviderProperty declared in FileReferenceProviderProperties.
        /// </summary>
        public override ProviderProperty[] Properties() => FileReferenceProviderProperties.Array;
    }
}
