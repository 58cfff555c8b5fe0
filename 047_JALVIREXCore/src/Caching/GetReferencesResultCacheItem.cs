using System;
using JALVIREX.Core.FileReferences;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// A cached get-references result with the key it was stored under before hashing.
    /// </summary>
    public sealed class GetReferencesResultCacheItem
    {
        public GetReferencesResultCacheItem(GetReferencesResult data, string rawCacheKey)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
            RawCacheKey = rawCacheKey;
            CreatedTime = DateTime.UtcNow;
        }

        public GetReferencesResult Data { get; }

        public string RawCacheKey { get; }

        public DateTime CreatedTime { get; }
    }
}
