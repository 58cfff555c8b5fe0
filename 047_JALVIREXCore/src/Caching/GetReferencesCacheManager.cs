using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALVIREX.Core.FileReferences;
using JALVIREX.Core.Utils;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Keeps get-references results while the file is unchanged: the key holds the file's last
    /// write time and the request's tokens. Only complete, cacheable results whose references all
    /// still exist are kept or given back; problems are reported through exceptionMsg.
    /// </summary>
    internal sealed class GetReferencesCacheManager : IGetReferencesCacheManager
    {
        private readonly IFrameworkCacheManager _cacheManager;
        private readonly IFrameworkCacheConfigManager _configManager;
        private readonly IGetReferencesTokensManager _tokensManager;
        private readonly IGetReferencesResultCache _cache;

        public GetReferencesCacheManager(IFrameworkCacheManager cacheManager, IFrameworkCacheConfigManager configManager, IGetReferencesTokensManager tokensManager, IGetReferencesResultCache cache)
        {
            _cacheManager = cacheManager ?? throw new ArgumentNullException(nameof(cacheManager));
            _configManager = configManager ?? throw new ArgumentNullException(nameof(configManager));
            _tokensManager = tokensManager ?? throw new ArgumentNullException(nameof(tokensManager));
            _cache = cache ?? throw new ArgumentNullException(nameof(cache));
        }

        public GetReferencesResult GetItem(string fileFullName, IDictionary<string, string> properties, ref string exceptionMsg)
        {
            var key = TryCreateKey(fileFullName, properties, ref exceptionMsg);
            if (key == null || !_cache.TryGetItem(key, out var item))
            {
                return null;
            }
            if (item.Data.FileReferences.Any(r => !string.IsNullOrEmpty(r.FullPath) && !File.Exists(r.FullPath) && !Directory.Exists(r.FullPath)))
            {
                exceptionMsg = string.Format(Resource.FileReferencesMissingForCacheItem, fileFullName);
                return null;
            }
            item.Data.MarkResultAsCached();
            return item.Data;
        }

        public bool SetItem(string fileFullName, IDictionary<string, string> properties, GetReferencesResult getReferencesResult, ref string exceptionMsg)
        {
            if (getReferencesResult == null || !getReferencesResult.Success || getReferencesResult.ProviderFailureOccurred)
            {
                exceptionMsg = string.Format(Resource.CacheIgnoredFailedRefResultMessage, fileFullName);
                return false;
            }
            if (!getReferencesResult.IsCacheable)
            {
                exceptionMsg = string.Format(Resource.CacheIgnoredNonCacheableRefResultMessage, fileFullName);
                return false;
            }
            var key = TryCreateKey(fileFullName, properties, ref exceptionMsg);
            return key != null && _cache.SetItem(key, new GetReferencesResultCacheItem(getReferencesResult, key));
        }

        private string TryCreateKey(string fileFullName, IDictionary<string, string> properties, ref string exceptionMsg)
        {
            if (_cacheManager.CacheState != FrameworkCacheState.Initialized)
            {
                exceptionMsg = Resource.FrameworkCacheNotInitializedException;
                return null;
            }
            if (string.IsNullOrWhiteSpace(fileFullName))
            {
                exceptionMsg = Resource.InvalidFileNameForCacheException;
                return null;
            }
            if (!Path.IsPathRooted(fileFullName))
            {
                exceptionMsg = string.Format(Resource.NotRootedFileNameForCacheException, fileFullName);
                return null;
            }
            if (!File.Exists(fileFullName))
            {
                exceptionMsg = string.Format(Resource.FileDoesNotExistForCacheException, fileFullName);
                return null;
            }
            var file = SourceFile.Create(fileFullName, true, true);
            if (!_configManager.CheckIfCacheEnabledForService(file, FrameworkCacheTypes.FileReferencesCache))
            {
                return null;
            }
            _tokensManager.ResolveTokens(file, properties, out var tokens);
            var lastWrite = File.GetLastWriteTimeUtc(fileFullName).Ticks.ToString();
            return _cacheManager.CreateToken(lastWrite, fileFullName, tokens);
        }
    }
}
