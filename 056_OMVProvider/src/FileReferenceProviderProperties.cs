/*
 * Holds the provider properties of the reference service. Nothing adds to the private list, so
 * Array returns an empty array, copied anew on each read.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using System.Collections.Generic;

namespace OMVProvider
{
    public static class FileReferenceProviderProperties
    {
        /// <summary>
        /// Array that defines reference service provider properties.
        /// </summary>
        private static readonly List<ProviderProperty> providerProperties = new List<ProviderProperty>();

        public static ProviderProperty[] Array { get { return providerProperties.ToArray(); } }
    }
}
