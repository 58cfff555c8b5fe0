using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace JALVIREX.AddIns.FileOperationProviders.FeatureCAM.FileReference
{
    /// <summary>
    /// Configuration of this providers file reference service.
    /// </summary>
    public class FileReferenceServiceConfig : FileReferenceServiceConfigurationBase
    {
        /// <summary>
        ///   Method to get the file reference provider's configuration.
        /// </summary>
        /// <returns>The file reference provider's configuration.</returns>
        protected override JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils.FileReferenceServiceConfig GetFileReferenceServiceConfiguration()
        {
            // This reads the reference settings from the same static Configuration that the
            // provider configuration returns, so both views always stay in step.
            return FeatureCAMProviderConfiguration.Configuration.ReferenceService;
        }

        /// <summary>
        /// Get the file reference provider's properties.
        /// </summary>
        /// <returns>The file reference provider's properties</returns>
        public override ProviderProperty[] Properties()
        {
            // Each call copies the list into a new array, so a caller that changes the result does
            // not change the shared list. The list is never filled, so the result is always an
            // empty array and never null.
            return FileReferenceProviderProperties.Array;
        }
    }
}
