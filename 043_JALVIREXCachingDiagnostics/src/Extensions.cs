/*
 * Projects a cached references result into a CacheItemMetaData row. It uses the given key, the
 * item's runtime type name and creation time, its raw key, and the file name of its data.
 */
using JALVIREX.Core.Caching;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Caching.Diagnostics
{
    internal static class Extensions
    {
        public static CacheItemMetaData CopyToMetadata(this GetReferencesResultCacheItem source, string cacheKey)
        {
            return new CacheItemMetaData
            {
                CacheKey = cacheKey,
                DataType = source.GetType().Name,
                CreatedTime = source.CreatedTime,
                FileName = source.Data.FileName,
                RawCacheKey = source.RawCacheKey,
            };
        }
    }
}
