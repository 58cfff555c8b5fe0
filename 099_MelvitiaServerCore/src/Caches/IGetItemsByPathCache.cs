using System;
using System.Collections.Generic;
using Autodesk.Extensions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.Server.Core.Caches
{
    /// <summary>
    /// Interface to describe a cache for calls to getItemsByPath.
    /// </summary>
    internal interface IGetItemsByPathCache
    {
        /// <summary>
        /// Returns the items from the cache.
        /// </summary>
        /// <param name="providerId">The id of the provider.</param>
        /// <param name="paths">An array of paths to get items for.</param>
        /// <param name="getUncachedItems">The Func to return uncached item in the order that they are requested.</param>
        /// <returns>
        /// An array of items in the same order of the given paths.
        /// </returns>
        Item[] Get(Guid providerId, RelativePath[] paths, Func<RelativePath[], Item[]> getUncachedItems);

        /// <summary>
        /// Updates the cache with a particular item.
        /// </summary>
        /// <param name="providerId">The id of the provider.</param>
        /// <param name="item">The item to update the cache with.</param>
        void Update(Guid providerId, Item item);

        /// <summary>
        /// Updates the cache with the given items.
        /// </summary>
        /// <param name="providerId">The id of the provider.</param>
        /// <param name="items">The items to update the cache with.</param>
        void Update(Guid providerId, IEnumerable<Item> items);

        /// <summary>
        /// Removes the items from the cache.
        /// </summary>
        /// <param name="providerId">The id of the provider.</param>
        /// <param name="items">The items to remove.</param>
        void Remove(Guid providerId, IEnumerable<Item> items);
    }
}
