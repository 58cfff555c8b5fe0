using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using System.Collections.Generic;

namespace JALVIREX.AddIns.FileOperationProviders.PowerMill.FileReference
{
    /// <summary>
    /// Represents file reference provider properties that control system behavior.
    /// </summary>
    public static class FileReferenceProviderProperties
    {
        /// <summary>
        ///  List of provider properties.
        /// </summary>
        private static readonly List<ProviderProperty> providerProperties = new List<ProviderProperty>();

        /// <summary>
        ///  Array of provider properties.
        /// </summary>
        public static ProviderProperty[] Array => providerProperties.ToArray();
    }
}
