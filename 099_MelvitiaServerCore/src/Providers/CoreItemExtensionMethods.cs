/*
 * Turns a sequence of items into a short display topic or into a list of relative path strings,
 * with matching overloads for CoreItem and Item sequences.
 */
using System.Collections.Generic;
using System.Linq;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.Server.Core.Providers
{
    public static class CoreItemExtensionMethods
    {
        /// <summary>
        /// Example: no items gives "&lt;No Items&gt;", one item gives its relative path, and two or
        /// more give "Multiple Items". A non-empty sequence is enumerated up to three times, by
        /// Any, Count and First.
        /// </summary>
        public static string CoreItemsTopic(this IEnumerable<CoreItem> items)
        {
            if (items.Any())
            {
                var count = items.Count();
                if (count != 1)
                {
                    return "Multiple Items";
                }

                return items.First().RelativePath.Value;
            }

            return "<No Items>";
        }

        public static string CoreItemsTopic(this IEnumerable<Item> items)
        {
            if (items.Any())
            {
                var count = items.Count();
                if (count != 1)
                {
                    return "Multiple Items";
                }

                return items.First().RelativePath.Value;
            }

            return "<No Items>";
        }

        public static IEnumerable<string> ToPathList(this IEnumerable<CoreItem> items)
        {
            // A null sequence yields null rather than an empty list, and the projection runs
            // lazily when the result is enumerated.
            return items?.Select(i => i.RelativePath.Value);
        }
        
        public static IEnumerable<string> ToPathList(this IEnumerable<Item> items)
        {
            return items?.Select(i => i.RelativePath.Value);
        }
    }
}
