using System;
using System.Collections.Concurrent;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// The framework caches of the process, one per item type.
    /// </summary>
    internal sealed class MemoryCacheHoard
    {
        private readonly ConcurrentDictionary<Type, object> _caches = new ConcurrentDictionary<Type, object>();

        private MemoryCacheHoard()
        {
        }

        public static MemoryCacheHoard Instance { get; } = new MemoryCacheHoard();

        /// <summary>
        /// The cache of items of type T, or null when none was created.
        /// </summary>
        public IFrameworkCache<T> GetCache<T>()
        {
            return _caches.TryGetValue(typeof(T), out var cache) ? (IFrameworkCache<T>)cache : null;
        }

        internal IFrameworkCache<T> GetOrCreateCache<T>(FrameworkCacheConfig config)
        {
            return (IFrameworkCache<T>)_caches.GetOrAdd(typeof(T), _ => new FrameworkCache<T>(config));
        }
    }
}
