using System.Collections.Generic;
using JALVIREX.Caching.Diagnostics;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Core.Extensions.Services
{
    /// <summary>The core's cache switches and cache diagnostics for clients.</summary>
    public class JalvirexFrameworkService : ServiceBase
    {
        private readonly CacheSniffer m_CacheSniffer = new CacheSniffer();

        public bool IsCacheEnabled() => m_CacheSniffer.IsCachingEnabled;

        public void EnableCache() => m_CacheSniffer.EnableCache();

        public void DisableCache() => m_CacheSniffer.DisableCache();

        public void ClearCache(FrameworkCacheNames cacheName) => m_CacheSniffer.ClearCache(cacheName);

        public IEnumerable<CacheItemMetaData> GetAllItems(FrameworkCacheNames cacheName) => m_CacheSniffer.GetAllItems(cacheName);

        public CachePropertiesModel GetCacheProperties(FrameworkCacheNames cacheName) => m_CacheSniffer.GetCacheProperties(cacheName);

        public void SaveCacheProperties(CachePropertiesModel properties, FrameworkCacheNames cacheName) => m_CacheSniffer.SaveCacheProperties(properties, cacheName);

        public bool RemoveItem(FrameworkCacheNames cacheName, string cacheKey) => m_CacheSniffer.RemoveItem(cacheName, cacheKey);
    }
}
