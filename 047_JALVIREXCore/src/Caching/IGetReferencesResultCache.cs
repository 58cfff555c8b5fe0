namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// The store of cached get-references results.
    /// </summary>
    internal interface IGetReferencesResultCache
    {
        bool TryGetItem(string cacheKey, out GetReferencesResultCacheItem item);

        bool SetItem(string cacheKey, GetReferencesResultCacheItem item);
    }
}
