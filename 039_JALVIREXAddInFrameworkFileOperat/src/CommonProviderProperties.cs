/*
 * Builds the shared list of provider property descriptions for file operation providers once, and
 * hands out copies of it.
 */
using System;
using System.Collections.Generic;
using JALVIREX.Providers;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    public static class CommonProviderProperties
    {
        private static readonly List<ProviderProperty> _providerProperties = new List<ProviderProperty>();

        /// <summary>
        /// Runs once before the first use of Array. It adds one public, writable Bool property that
        /// defaults to "False" and whose result is a non-global String.
        /// </summary>
        static CommonProviderProperties()
        {
            var propBase = new ProviderProperty(ProviderPropertyNames.FilePropertyThumbnailSourceCheck,
                    id: new Guid("{8D6BE950-EAF0-418F-9960-36D2FB6E369B}"),
                    dataType: PropertyDataType.Bool,
                    description: Resource.PropDesc_CheckThumbnailSource,
                    isPublic: true,
                    readOnly: false,
                    defaultValue: bool.FalseString,
                    resultPropertyName: ProviderPropertyNames.FilePropertyThumbnailSourceResult,
                    resultDataType: PropertyDataType.String,
                    resultIsGlobal: false);
            _providerProperties.Add(propBase);
        }

        /// <summary>
        /// ToArray makes a new copy on each read, so callers cannot change the shared list.
        /// </summary>
        public static ProviderProperty[] Array => _providerProperties.ToArray();
    }
}
