using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Providers.MAF
{
    /// <summary>
    /// Reference service settings made from given values.
    /// </summary>
    internal sealed class FileReferenceServiceConfigurationValues : IFileReferenceServiceConfiguration
    {
        private readonly IProviderProperty[] _properties;

        public FileReferenceServiceConfigurationValues(IStringsCfg filteredExtensions, IEnabledStatusCfg enabled, IBoolCfg cacheEnabled,
            IBoolCfg threadSafe, IStringsCfg supportedExtensions, IStringsCfg unsupportedExtensions, IIntegerCfg priority,
            IEnumerable<IProviderProperty> properties)
        {
            FilteredExtensions = filteredExtensions;
            Enabled = enabled;
            CacheEnabled = cacheEnabled;
            ThreadSafe = threadSafe;
            SupportedExtensions = supportedExtensions;
            UnsupportedExtensions = unsupportedExtensions;
            Priority = priority;
            _properties = properties?.ToArray() ?? new IProviderProperty[0];
        }

        public IStringsCfg FilteredExtensions { get; }
        public IEnabledStatusCfg Enabled { get; }
        public IBoolCfg CacheEnabled { get; }
        public IBoolCfg ThreadSafe { get; }
        public IStringsCfg SupportedExtensions { get; }
        public IStringsCfg UnsupportedExtensions { get; }
        public IIntegerCfg Priority { get; }

        public IEnumerable<IProviderProperty> Properties() => _properties;
    }
}
