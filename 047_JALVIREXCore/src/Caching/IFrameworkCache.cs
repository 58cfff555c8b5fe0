using System;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Represents a framework cache interface.
    /// </summary>
    /// <typeparam name="T">Type of the item.</typeparam>
    internal interface IFrameworkCache<T> : IDisposable
    {
        /// <summary>
        /// Method to get an item for the cache.
        /// </summary>
        /// <param name="cacheKey">The cache key.</param>
        /// <returns>returns the item.</returns>
        T GetItem(string cacheKey);

        /// <summary>
        /// Method to insert an item into the cache.
        /// </summary>
        /// <param name="cacheKey">The cache key.</param>
        /// <param name="item">The item to be inserted.</param>
        /// <returns>Returns true if item inserted successfully else false.</returns>
        bool SetItem(string cacheKey, T item);

        /// <summary>
        /// Method to get an item for the cache.
        /// </summary>
        /// <param name="cacheKey">The cache key.</param>
        /// <param name="item">The item.</param>
        /// <returns>Returns true if the item exists in the cache, false otherwise.</returns>
        bool TryGetItem(string cacheKey, out T item);

        /// <summary>
        /// Method to remove item from cache.
        /// </summary>
        /// <param name="cacheKey">The cache key</param>
        bool RemoveItem(string cacheKey);

        /// <summary>
        /// Remove all the items from cache.
        /// </summary>
        void Clear();
    }
}
