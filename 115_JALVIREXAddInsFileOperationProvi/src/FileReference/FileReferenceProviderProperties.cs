using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using System.Collections.Generic;

namespace JALVIREX.AddIns.FileOperationProviders.FeatureCAM.FileReference
{
    /// <summary>
    /// Static list of file reference provider's properties.
    /// </summary>
    public static class FileReferenceProviderProperties
    {
        /// <summary>
        /// The provider property array's elements.
        /// </summary>
        /// <remarks>Do not add elements manually.</remarks>
        private static readonly List<ProviderProperty> providerProperties = new();

        /// <summary>
        /// Getter for the file reference provider's properties.
        /// </summary>
        public static ProviderProperty[] Array => providerProperties.ToArray();
    }
}
