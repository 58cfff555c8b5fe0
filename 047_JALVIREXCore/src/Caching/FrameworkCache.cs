using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Caching;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// A framework cache over a MemoryCache that follows its configuration (expiry and memory
    /// limits) and tells listeners what happens to its items.
    /// </summary>
    internal sealed class FrameworkCache<T> : IFrameworkCache<T>
    {
        private readonly FrameworkCacheConfig _config;
        private MemoryCache _cache;

        public FrameworkCache(FrameworkCacheConfig config)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
            _cache = CreateMemoryCache();
        }

        internal event EventHandler<CacheEventArgs<T>> ItemFetched;

        internal event EventHandler<CacheEventArgs<T>> ItemAdded;

        internal event EventHandler<CacheRemovedEventArgs<T>> ItemRemoved;

        internal event EventHandler CacheCleared;

        public T GetItem(string cacheKey)
        {
            TryGetItem(cacheKey, out var item);
            return item;
        }

        public bool TryGetItem(string cacheKey, out T item)
        {
            var value = _cache.Get(cacheKey);
            if (value is T found)
            {
                item = found;
                ItemFetched?.Invoke(this, new CacheEventArgs<T>(cacheKey, found));
                return true;
            }
            item = default;
            return false;
        }

        public bool SetItem(string cacheKey, T item)
        {
            var policy = new CacheItemPolicy
            {
                RemovedCallback = a => ItemRemoved?.Invoke(this, new CacheRemovedEventArgs<T>(a.CacheItem.Key, a.RemovedReason.ToString()))
            };
            var lifetime = TimeSpan.FromMinutes(_config.ExpirationTime);
            if (_config.Expiration == ExpirationType.Sliding)
            {
                policy.SlidingExpiration = lifetime;
            }
            else
            {
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.Add(lifetime);
            }
            _cache.Set(cacheKey, item, policy);
            ItemAdded?.Invoke(this, new CacheEventArgs<T>(cacheKey, item));
            return true;
        }

        public bool RemoveItem(string cacheKey) => _cache.Remove(cacheKey) != null;

        /// <summary>
        /// Drops every item; the new memory cache takes the current configuration.
        /// </summary>
        public void Clear()
        {
            var old = _cache;
            _cache = CreateMemoryCache();
            old.Dispose();
            CacheCleared?.Invoke(this, EventArgs.Empty);
        }

        public IDictionary<string, object> GetAllItems() => _cache.ToDictionary(p => p.Key, p => p.Value);

        public void Dispose() => _cache.Dispose();

        private MemoryCache CreateMemoryCache()
        {
            var settings = new NameValueCollection
            {
                { "pollingInterval", TimeSpan.FromSeconds(Math.Max(1, _config.PollingInterval)).ToString() },
                { "physicalMemoryLimitPercentage", _config.PhysicalMemoryLimitPer.ToString() },
                { "cacheMemoryLimitMegabytes", _config.TotalMemoryLimitMB.ToString() }
            };
            return new MemoryCache(typeof(T).Name, settings);
        }
    }
}
