using System;
using System.Linq;
using System.Threading.Tasks;
using JALVIREX.Logger;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Sets up the framework caches in the background at start-up and makes their keys.
    /// </summary>
    internal sealed class FrameworkCacheManager : IFrameworkCacheManager
    {
        private readonly IFrameworkCacheConfigManager _configManager;
        private readonly ICacheInstanceProvider _cacheInstanceProvider;

        public FrameworkCacheManager(IFrameworkCacheConfigManager configManager, ICacheInstanceProvider cacheInstanceProvider)
        {
            _configManager = configManager ?? throw new ArgumentNullException(nameof(configManager));
            _cacheInstanceProvider = cacheInstanceProvider ?? throw new ArgumentNullException(nameof(cacheInstanceProvider));
        }

        public FrameworkCacheState CacheState { get; private set; } = FrameworkCacheState.NotInitialized;

        public Task InitializeAsync()
        {
            CacheState = FrameworkCacheState.Initializing;
            return Task.Run(() =>
            {
                try
                {
                    _configManager.Initialize();
                    _cacheInstanceProvider.GetInstance<GetReferencesResultCacheItem>();
                    CacheState = FrameworkCacheState.Initialized;
                }
                catch (Exception ex)
                {
                    CacheState = FrameworkCacheState.InitFailed;
                    JalvirexRollingLog.Instance.LogError(string.Format(Resource.FailedToInitializeFrameworkCache, ex));
                }
            });
        }

        /// <summary>
        /// The key of a cached result: the file (case-insensitive), its last write time and the
        /// tokens of the request.
        /// </summary>
        public string CreateToken(string lastWrittenTime, string fileName, params string[] tokens)
        {
            return string.Join("|", new[] { fileName.ToUpperInvariant(), lastWrittenTime }.Concat(tokens ?? Array.Empty<string>()));
        }
    }
}
