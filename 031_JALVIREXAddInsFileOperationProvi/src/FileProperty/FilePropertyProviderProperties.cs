/*
 * Holds the extra properties offered by the file property service. The list starts empty, and
 * nothing in this class adds to it.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using System.Collections.Generic;

namespace JALVIREX.AddIns.FileOperationProviders.Alias.FileProperty
{
    public static class FilePropertyProviderProperties
    {
        private static readonly List<ProviderProperty> providerProperties;

        static FilePropertyProviderProperties()
        {
            providerProperties = new List<ProviderProperty>();
        }
        /// <summary>
        /// Copies the list on every read, so the result is always a new, empty array.
        /// </summary>
        public static ProviderProperty[] Array => providerProperties.ToArray();
    }
}
