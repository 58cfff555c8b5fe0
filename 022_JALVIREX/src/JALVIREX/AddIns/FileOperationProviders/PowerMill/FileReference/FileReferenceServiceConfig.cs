using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace JALVIREX.AddIns.FileOperationProviders.PowerMill.FileReference
{
    /// <summary>
    /// Implements <see cref="IFileReferenceServiceConfiguration"/> contract.
    /// </summary>
    public class FileReferenceServiceConfig : FileReferenceServiceConfigurationBase
    {
        /// <summary>
        /// Method to get provider service configuration.
        /// </summary>
        /// <returns>Returns the reference service configuration object.</returns>
        protected override global::JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils.FileReferenceServiceConfig GetFileReferenceServiceConfiguration()
        {
            // Reads the reference-service settings from the shared provider configuration, so both
            // configuration classes work on the same object.
            return PowerMillProviderConfiguration.Configuration.ReferenceService;
        }

        /// <summary>
        /// Support providers properties that can distinguish their
        /// behavior in scope of <see cref="IFileReferenceService"/> implementation.
        /// </summary>
        public override ProviderProperty[] Properties()
        {
            // Returns a fresh copy of a list that nothing fills, so callers always get an empty
            // array and cannot change the stored list.
            return FileReferenceProviderProperties.Array;
        }
    }
}
