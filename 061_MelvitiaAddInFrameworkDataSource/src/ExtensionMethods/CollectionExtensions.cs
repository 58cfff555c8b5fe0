/*
 * Finds a key's value in a property array, matching keys case-insensitively; a null array or no
 * match gives null.
 */
namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.ExtensionMethods
{
    using System;
    using System.Linq;

    public static class CollectionExtensions
    {
        public static string GetPropertyValue(this KeyValuePair[] propertyList, string key)
        {
            if (propertyList == null)
                return null;
            var result = propertyList.FirstOrDefault(p => p.Key.Equals(key, StringComparison.OrdinalIgnoreCase));
            // A miss yields a default pair with a null Key.
            if (string.IsNullOrEmpty(result.Key))
                return null;
            return result.Value;
        }
    }
}
