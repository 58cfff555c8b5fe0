/*
 * Declares the callbacks that CacheWatcher invokes on registered listeners when items are fetched,
 * added or removed, or a cache is cleared.
 */
using JALVIREX.Service.Contracts;

namespace JALVIREX.Caching.Diagnostics
{
    public delegate void CacheOnOffEventHandler(bool enable);

    public interface ICacheEventsListener
    {
        void OnItemFetched(CacheItemMetaData metadata);

        void OnItemAdded(CacheItemMetaData metadata);

        void OnItemRemoved(string cacheKey);

        void OnCacheCleared(FrameworkCacheNames cacheName);
    }
}
