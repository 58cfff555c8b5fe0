/*
 * Supplies no provider properties, because the private list is never filled, so Array returns a
 * new empty array on each call.
 */
using System.Collections.Generic;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;

namespace VREDProvider
{
    public static class FileReferenceProviderProperties
    {
        private static readonly List<ProviderProperty> providerProperties = new List<ProviderProperty>();

        public static ProviderProperty[] Array => providerProperties.ToArray();
    }
}
