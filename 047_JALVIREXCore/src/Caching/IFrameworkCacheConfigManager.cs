using System;
using JALVIREX.Core.Utils;
using JALVIREX.Core.Configuration.Currencies;
using JALVIREX.Core.Common;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Provides Cache configurations and also provides methods to enable and disable the cache.
    /// </summary>
    internal interface IFrameworkCacheConfigManager
    {
        /// <summary>
        /// Occurs on successfull properties change application.
        /// </summary>
        event EventHandler PropertiesChangeApplied;
        /// <summary>
        /// Gets default configuration for all type of caches.
        /// </summary>
        FrameworkCacheConfig DefaultConfig { get; }

        /// <summary>
        /// Gets FrameworkCacheConfig for particular cacheType.
        /// </summary>
        /// <param name="cacheType"></param>
        /// <returns></returns>
        FrameworkCacheConfig GetConfiguration(FrameworkCacheTypes cacheType);

        /// <summary>
        /// Initialize simply reads configuration & not needed but its good for startup.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Gets whether the cache service is enabled or disabled.
        /// </summary>
        bool IsCacheEnabled { get; }

        /// <summary>
        /// Enable the cache service.
        /// </summary>
        void EnableCache();

        /// <summary>
        /// Disable the cache service.
        /// </summary>
        void DisableCache();

        /// <summary>
        /// Check whether cache if enabled for the service or not
        /// </summary>
        /// <param name="file"></param>
        /// <param name="cacheType"></param>
        /// <returns></returns>
        bool CheckIfCacheEnabledForService(SourceFile file, FrameworkCacheTypes cacheType);
    }
}
