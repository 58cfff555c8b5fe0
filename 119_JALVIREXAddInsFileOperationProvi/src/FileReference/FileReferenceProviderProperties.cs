using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.AddIns.FileOperationProviders._3dsMax.FileReference
{
    /// <summary>
    /// Class that contains all valid ProviderProperty for this provider reference service.
    /// </summary>
    public static class FileReferenceProviderProperties
    {
        /// <summary>
        /// Stays empty, so no provider properties are exposed for references.
        /// </summary>
        private static readonly List<ProviderProperty> providerProperties;

        static FileReferenceProviderProperties()
        {
            providerProperties = new List<ProviderProperty>();
        }

        public static ProviderProperty[] Array => providerProperties.ToArray();
    }
}
