using System;

namespace JALVIREX.Core.Caching
{
    internal sealed class GetReferencesResultCache : IGetReferencesResultCache
    {
        private readonly ICacheInstanceProvider _cacheInstanceProvider;

        public GetReferencesResultCache(ICacheInstanceProvider cacheInstanceProvider)
        {
            _cacheInstanceProvider = cacheInstanceProvider ?? throw new ArgumentNullException(nameof(cacheInstanceProvider));
        }

        public bool TryGetItem(string cacheKey, out GetReferencesResultCacheItem item) =>
            _cacheInstanceProvider.GetInstance<GetReferencesResultCacheItem>().TryGetItem(cacheKey, out item);

        public bool SetItem(string cacheKey, GetReferencesResultCacheItem item) =>
            _cacheInstanceProvider.GetInstance<GetReferencesResultCacheItem>().SetItem(cacheKey, item);
    }
}
