/*
 * Holds the provider properties for the file-property service. The list is private and is created
 * empty by the static constructor, so Array always returns an empty array.
 */
using JALVIREX.AddIns.FileOperationProviders._3dsMax.FileReference;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.AddIns.FileOperationProviders._3dsMax.FileProperty
{
    public static class FilePropertyProviderProperties
    {
        private static readonly List<ProviderProperty> providerProperties;

        static FilePropertyProviderProperties()
        {
            providerProperties = new List<ProviderProperty>();
        }

        /// <summary>
        /// ToArray makes a new array on every read, so callers cannot change the stored list.
        /// </summary>
        public static ProviderProperty[] Array => providerProperties.ToArray();
    }
}
