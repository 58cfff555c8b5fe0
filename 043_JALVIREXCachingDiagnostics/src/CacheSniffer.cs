/*
 * Exposes diagnostics and admin operations over the framework's in-memory caches: reading and
 * toggling the global enabled flag, listing, removing and clearing cached items, and reading or
 * saving a cache's configuration. On/off state and configuration go through the injected
 * IFrameworkCacheConfigManager, while item operations go straight to the
 * GetReferencesResultCacheItem cache held by MemoryCacheHoard.Instance. Cache names are mapped
 * case by case, and only CodeReference is accepted by every operation. Saving properties clears
 * the affected cache afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.Core;
using JALVIREX.Core.Caching;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Caching.Diagnostics
{
    public sealed class CacheSniffer
    {
        private readonly IFrameworkCacheConfigManager _frameworkCacheConfigManager;

        /// <summary>
        /// The public constructor takes the manager from the static core dependencies. The internal
        /// one allows another manager to be supplied and rejects null at construction time.
        /// </summary>
        public CacheSniffer() : this(CoreDependenciesStatic.CoreDependenciesInternal.FrameworkCacheConfigManager)
        { }

        internal CacheSniffer(IFrameworkCacheConfigManager frameworkCacheConfigManager)
        {
            _frameworkCacheConfigManager = frameworkCacheConfigManager ?? throw new ArgumentNullException(nameof(frameworkCacheConfigManager));
        }

        /// <summary>
        /// Gets a flag indicating wheter the caching is enabled.
        /// </summary>
        public bool IsCachingEnabled
        {
            get { return _frameworkCacheConfigManager.IsCacheEnabled; }
        }

        /// <summary>
        /// Enables all available caching for the current AD and program.
        /// </summary>
        public void EnableCache()
        {
            _frameworkCacheConfigManager.EnableCache();
        }

        /// <summary>
        /// Disables all available caching for the current AD and program.
        /// </summary>
        public void DisableCache()
        {
            _frameworkCacheConfigManager.DisableCache();
        }

        /// <summary>
        /// Deletes all cached items in the specified cache.
        /// </summary>
        public void ClearCache(FrameworkCacheNames cacheName)
        {
            // MemoryCache and CodeReference both clear the same GetReferencesResultCacheItem
            // cache. Any other name is ignored without an error.
            switch (cacheName)
            {
                case FrameworkCacheNames.MemoryCache:
                case FrameworkCacheNames.CodeReference:
                    var cache = MemoryCacheHoard.Instance.GetCache<GetReferencesResultCacheItem>();
                    cache.Clear();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Gets a list of all items in the specified cache.
        /// </summary>
        public IEnumerable<CacheItemMetaData> GetAllItems(FrameworkCacheNames cacheName)
        {
            List<CacheItemMetaData> list = new List<CacheItemMetaData>();

            if (cacheName == FrameworkCacheNames.CodeReference)
            {
                var cache = MemoryCacheHoard.Instance.GetCache<GetReferencesResultCacheItem>();
                // Takes the snapshot by casting the cache to
                // FrameworkCache<GetReferencesResultCacheItem> and its GetAllItems result to
                // Dictionary<string, object>. A cache of another concrete type throws
                // InvalidCastException here.
                foreach (var item in (Dictionary<string, object>)((FrameworkCache<GetReferencesResultCacheItem>)cache).GetAllItems())
                {
                    var metadata = ((GetReferencesResultCacheItem)item.Value).CopyToMetadata(item.Key);
                    // A listing has no event behind it, so every item returned here is reported as
                    // Added.
                    metadata.LastCacheAction = CacheActions.Added;
                    list.Add(metadata);
                }

                return list;
            }

            // Every name except CodeReference ends here, including MemoryCache, which ClearCache
            // does accept.
            throw new InvalidOperationException(Resource.InvalidCacheName);
        }

        /// <summary>
        /// Gets the definition of the specified in-memory cache.
        /// </summary>
        public CachePropertiesModel GetCacheProperties(FrameworkCacheNames cacheName)
        {
            CachePropertiesModel retVal = new CachePropertiesModel();

            // GetFrameworkCacheTypes throws for any name other than CodeReference, so the null
            // check below only covers a missing configuration for a known cache.
            var config = _frameworkCacheConfigManager.GetConfiguration(GetFrameworkCacheTypes(cacheName));
            // With no configuration, the model is returned with IsAvailable left at false and the
            // other properties at their defaults.
            if (config != null)
            {
                retVal.IsAvailable = true;
                retVal.Expiration = config.Expiration.ToString();
                retVal.ExpirationTime = config.ExpirationTime;
                retVal.PollingInterval = config.PollingInterval;
                retVal.PhysicalMemoryLimitPer = config.PhysicalMemoryLimitPer;
                retVal.TotalMemoryLimitMB = config.TotalMemoryLimitMB;
            }
            
            return retVal;
        }

        /// <summary>
        /// Saves the cach properties of the specified in-memory cache.
        /// </summary>
        public void SaveCacheProperties(CachePropertiesModel properties, FrameworkCacheNames cacheName)
        {
            var config = _frameworkCacheConfigManager.GetConfiguration(GetFrameworkCacheTypes(cacheName));
            if (config != null)
            {
                // The match is exact and case-sensitive: "Sliding" selects sliding expiration,
                // while "sliding", null or any other text selects Absolute. This is the reverse of
                // the enum ToString used in GetCacheProperties.
                config.SetExpiration("Sliding".Equals(properties.Expiration) ? ExpirationType.Sliding: ExpirationType.Absolute);
                config.SetExpirationTime(properties.ExpirationTime);
                config.SetPollingInterval(properties.PollingInterval);
                config.SetPhysicalMemoryLimitPer(properties.PhysicalMemoryLimitPer);
                config.SetTotalMemoryLimitMB(properties.TotalMemoryLimitMB);
                // Clearing after the setters discards entries cached under the old settings. If
                // there is no configuration, nothing is set and nothing is cleared.
                ClearCache(cacheName);
            }
        }

        /// <summary>
        /// Method removes one item from the specifed cache.
        /// </summary>
        public bool RemoveItem(FrameworkCacheNames cacheName, string cacheKey)
        {
            switch (cacheName)
            {
                case FrameworkCacheNames.CodeReference:
                    var cache = MemoryCacheHoard.Instance.GetCache<GetReferencesResultCacheItem>();
                    if (cache != null)
                    {
                        // Returns the cache's own result for the key. A missing cache instance
                        // throws instead of returning false.
                        return cache.RemoveItem(cacheKey);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format(Resource.InstanceNotFound, cacheName));
                    }

                default:
                    throw new InvalidOperationException(Resource.InvalidCacheName);
            }
        }

        private FrameworkCacheTypes GetFrameworkCacheTypes(FrameworkCacheNames cacheName)
        {
            // CodeReference is the only name with a configuration type (FileReferencesCache).
            // Every caller that reaches this method rejects any other name.
            switch (cacheName)
            {
                case FrameworkCacheNames.CodeReference:
                    return FrameworkCacheTypes.FileReferencesCache;
                default:
                    throw new InvalidOperationException(Resource.InvalidCacheName);
            }
        }
    }
}
