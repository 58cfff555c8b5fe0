/*
 * Exposes the reference service's settings as typed configuration objects read through the helper
 * under fixed "ReferenceService." keys, plus the reference properties from the provider identity.
 * It mirrors the file property configuration but adds a filtered-extensions list and has no
 * custom-configuration flag. Every read calls the helper anew, so no value is held between reads.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System.Collections.Generic;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Provides common cfg values for a file reference provider
    /// </summary>
    internal sealed class FileReferenceServiceConfiguration : IFileReferenceServiceConfiguration
    {
        private readonly ICfgHelper _cfg;
        private readonly IProviderIdentity _identity;

        public FileReferenceServiceConfiguration(ICfgHelper cfg, IProviderIdentity identity)
        {
            _cfg = cfg;
            _identity = identity;
        }

        public IEnabledStatusCfg Enabled => _cfg.CreateEnableStatusCfg("ReferenceService.Enabled");

        public IBoolCfg CacheEnabled => _cfg.CreateBoolCfg("ReferenceService.CacheEnabled");

        public IStringsCfg SupportedExtensions => _cfg.CreateExtensionsStringsCfg("ReferenceService.SupportedExtensions");

        public IStringsCfg UnsupportedExtensions => _cfg.CreateExtensionsStringsCfg("ReferenceService.UnsupportedExtensions");

        /// <summary>
        /// A third extension list, alongside supported and unsupported, built with the same
        /// extension helper.
        /// </summary>
        public IStringsCfg FilteredExtensions => _cfg.CreateExtensionsStringsCfg("ReferenceService.FilteredExtensions");

        public IIntegerCfg Priority => _cfg.CreateIntegerCfg("ReferenceService.Priority");

        public IBoolCfg ThreadSafe => _cfg.CreateBoolCfg("ReferenceService.ThreadSafe");

        public IEnumerable<IProviderProperty> Properties() => _identity.FileReferenceProperties;
    }
}
