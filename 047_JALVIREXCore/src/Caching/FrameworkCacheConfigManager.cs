using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.Utils;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Holds the settings of each framework cache and whether caching is on. A service's results
    /// are cached only while caching is on and every enabled provider that takes the file has its
    /// cache setting on.
    /// </summary>
    internal sealed class FrameworkCacheConfigManager : IFrameworkCacheConfigManager
    {
        private readonly IFileOperationProviderTypes _providerTypes;
        private readonly Dictionary<FrameworkCacheTypes, FrameworkCacheConfig> _configs = new Dictionary<FrameworkCacheTypes, FrameworkCacheConfig>();

        public FrameworkCacheConfigManager(IFileOperationProviderTypes providerTypes)
        {
            _providerTypes = providerTypes ?? throw new ArgumentNullException(nameof(providerTypes));
        }

        public event EventHandler PropertiesChangeApplied;

        /// <summary>
        /// Sliding expiry after 60 minutes, memory polled every 2 minutes, at most 10% of physical
        /// memory and no fixed megabyte limit (0).
        /// </summary>
        public FrameworkCacheConfig DefaultConfig { get; private set; } =
            new FrameworkCacheConfig(FrameworkCacheTypes.FileReferencesCache, ExpirationType.Sliding, 60, 120, 10, 0);

        public bool IsCacheEnabled { get; private set; }

        public void Initialize()
        {
            lock (_configs)
            {
                foreach (FrameworkCacheTypes cacheType in Enum.GetValues(typeof(FrameworkCacheTypes)))
                {
                    if (!_configs.ContainsKey(cacheType))
                    {
                        var config = DefaultConfig.Copy(cacheType);
                        config.Changed += (s, e) => PropertiesChangeApplied?.Invoke(s, e);
                        _configs.Add(cacheType, config);
                    }
                }
            }
            IsCacheEnabled = true;
        }

        public FrameworkCacheConfig GetConfiguration(FrameworkCacheTypes cacheType)
        {
            lock (_configs)
            {
                return _configs.TryGetValue(cacheType, out var config) ? config : null;
            }
        }

        public void EnableCache() => IsCacheEnabled = true;

        public void DisableCache() => IsCacheEnabled = false;

        public bool CheckIfCacheEnabledForService(SourceFile file, FrameworkCacheTypes cacheType)
        {
            if (!IsCacheEnabled || GetConfiguration(cacheType) == null)
            {
                return false;
            }

            FileOperationManager.Instance.CoreOperationManger.GetFileServiceConfigurations(_providerTypes.FileReferenceServiceCfgType, file, out var enabledCfgs, out _);
            var cfgs = enabledCfgs.ToList();
            return cfgs.Count > 0 && cfgs.All(c => c.CacheEnabled != null && c.CacheEnabled.Value);
        }
    }
}
