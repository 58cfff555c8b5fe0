using JALVIREX.Core.Caching;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Provides all supported framework Cache types.
    /// </summary>
    public enum FrameworkCacheTypes
    {
        /// <summary>
        /// A type to specify FileReferencesCache.
        /// </summary>
        FileReferencesCache
    }
}
