/*
 * Exposes the file property service's settings as typed configuration objects, each read through
 * the configuration helper under a fixed key beginning "FilePropertyService.". It also hands back
 * the property list declared by the provider identity. Each getter calls the helper again on every
 * read, so nothing is cached here and callers get whatever the helper returns at that moment.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System.Collections.Generic;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Provides common cfg values for a file property provider
    /// </summary>
    internal sealed class FilePropertyServiceConfiguration : IFilePropertyServiceConfiguration
    {
        /// <summary>
        /// Helper that turns a key string into a typed setting; every getter below goes through it.
        /// </summary>
        private readonly ICfgHelper _cfg;
        private readonly IProviderIdentity _identity;

        public FilePropertyServiceConfiguration(ICfgHelper cfg, IProviderIdentity identity)
        {
            _cfg = cfg;
            _identity = identity;
        }

        public IEnabledStatusCfg Enabled => _cfg.CreateEnableStatusCfg("FilePropertyService.Enabled");

        public IBoolCfg CacheEnabled => _cfg.CreateBoolCfg("FilePropertyService.CacheEnabled");

        public IStringsCfg SupportedExtensions => _cfg.CreateExtensionsStringsCfg("FilePropertyService.SupportedExtensions");

        public IStringsCfg UnsupportedExtensions => _cfg.CreateExtensionsStringsCfg("FilePropertyService.UnsupportedExtensions");

        public IIntegerCfg Priority => _cfg.CreateIntegerCfg("FilePropertyService.Priority");

        public IBoolCfg ThreadSafe => _cfg.CreateBoolCfg("FilePropertyService.ThreadSafe");

        public IBoolCfg SupportCustomConfiguration => _cfg.CreateBoolCfg("FilePropertyService.SupportCustomConfiguration");

        public IEnumerable<IProviderProperty> Properties() => _identity.FilePropertyProperties;
    }
}
