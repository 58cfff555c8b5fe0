/*
 * Holds the provider's property list; nothing adds to it, so Array returns a new empty array on
 * each read.
 */
using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;

namespace PowerMillProvider
{
    public static class FileReferenceProviderProperties
    {
        private static readonly List<ProviderProperty> providerProperties = new List<ProviderProperty>();
        public static ProviderProperty[] Array => providerProperties.ToArray();
    }
}
