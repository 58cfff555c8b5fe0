using System;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Gives the process's cache for an item type, created on first use with the settings of the
    /// cache that type belongs to.
    /// </summary>
    internal sealed class FrameworkCacheInstanceProvider : ICacheInstanceProvider
    {
        private readonly IFrameworkCacheConfigManager _configManager;

        public FrameworkCacheInstanceProvider(IFrameworkCacheConfigManager configManager)
        {
            _configManager = configManager ?? throw new ArgumentNullException(nameof(configManager));
        }

        public IFrameworkCache<T> GetInstance<T>()
        {
            if (typeof(T) != typeof(GetReferencesResultCacheItem))
            {
                throw new InvalidOperationException(string.Format(Resource.FailedToResolveCacheTypeException, typeof(T).Name));
            }
            var config = _configManager.GetConfiguration(FrameworkCacheTypes.FileReferencesCache)
                ?? throw new InvalidOperationException(Resource.FrameworkCacheNotInitializedException);
            return MemoryCacheHoard.Instance.GetOrCreateCache<T>(config);
        }
    }
}
