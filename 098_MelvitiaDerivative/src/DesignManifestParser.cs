/*
 * Turns a raw manifest JSON string into DesignManifestItem objects for resource nodes, optionally
 * filtered by role and options identifier. Parse walks the tree with FindResources, which recurses
 * through children arrays until it reaches an object whose type is resource. It then hands each
 * such object to DesignManifestItem.Parse. Property names are matched through the JsonUtil
 * helpers, ignoring case.
 */
namespace Melvitia.Derivative
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Melvitia.Common.Utilities;
    using Melvitia.Common.Utilities.ExtensionMethods;
    using Newtonsoft.Json.Linq;
    using Melvitia.Derivative.Workflows.Models;
    
    /// <summary>
    /// Parses design manifest JSON and extracts resource items
    /// </summary>
    public sealed class DesignManifestParser
    {
        /// <summary>
        /// Parses the raw JSON manifest and returns items that match the advanced options
        /// </summary>
        public IEnumerable<DesignManifestItem> Parse(string rawJson, string? exportType = null, string? optionsIdentifier = null)
        {
            // A root that parses but is not an object, such as a top-level array, yields an empty
            // result; malformed JSON makes JToken.Parse throw.
            if (!(JToken.Parse(rawJson) is JObject rootObject))
            {
                return Array.Empty<DesignManifestItem>();
            }

            var allItems = FindResources(rootObject)
                .Select(DesignManifestItem.Parse)
                .WhereNotNull();

            // Filter to items matching the export type and options identifier
            var filteredItems = new List<DesignManifestItem>();
            // The lazy query is enumerated here, so the returned collection is a snapshot and
            // later calls do not re-walk the JSON.
            filteredItems.AddRange(allItems.Where(i => IsItemMatch(i, exportType, optionsIdentifier)));

            return new TheReadOnlyCollection<DesignManifestItem>(filteredItems);
        }

        private static bool IsItemMatch(DesignManifestItem item, string? exportType, string? optionsIdentifier)
        {
            // A null filter matches anything. Role is compared ignoring case, so role Graphics
            // matches exportType graphics, but the options key must match exactly.
            return (exportType == null || string.Equals(item.Role, exportType, StringComparison.OrdinalIgnoreCase)) &&
                   (optionsIdentifier == null || item.OptionsKey == optionsIdentifier);
        }

        private IEnumerable<JObject> FindResources(JObject? target)
        {
            if (target == null)
            {
                return Array.Empty<JObject>();
            }
            
            bool isResource; 
            JArray? children;
            (isResource, children) = GetIsResourceAndChildrenProperties(target);
            
            // Recursion stops at a resource, so resources nested under another resource's children
            // are never returned; non-object entries in a children array become null and
            // contribute nothing.
            if(!isResource)
            {
                return children?.SelectMany(c => FindResources(c as JObject)) ?? Array.Empty<JObject>();
            }
            return new SingleEnumerable<JObject>(target);
        }

        private static (bool isResource, JArray? children) GetIsResourceAndChildrenProperties(JObject target)
        {
            var properties = target.Properties();
            JArray? children = default;

            // Properties are scanned in document order, and the scan returns at the first type:
            // resource. A children array listed after it is then never read, which is harmless
            // because a resource's children are not used.
            foreach (var jToken in properties)
            {
                if (IsChildrenProperty(jToken))
                {
                    children = jToken.Value as JArray;
                    continue;
                }
                if(IsResourceTypeProperty(jToken))
                {
                    return (true, children);
                }
            }

            return (false, children);
        }

        private static bool IsChildrenProperty(JProperty property)
        {
            return property.IsMatchingProperty("children", JTokenType.Array);
        }

        private static bool IsResourceTypeProperty(JProperty property)
        {
            var type = property.GetPropertyValueIfMatch<string>("type", JTokenType.String);
            return type != null && IsResourceType(type);
        }

        private static bool IsResourceType(string type)
        {
            return string.Equals(type, "resource", StringComparison.OrdinalIgnoreCase);
        }
    }
}
