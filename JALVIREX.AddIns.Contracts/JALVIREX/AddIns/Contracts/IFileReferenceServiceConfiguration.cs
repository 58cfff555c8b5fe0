using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IFileReferenceServiceConfiguration
    {
        IStringsCfg FilteredExtensions { get; }
        IEnabledStatusCfg Enabled { get; }
        IBoolCfg CacheEnabled { get; }
        IBoolCfg ThreadSafe { get; }
        IStringsCfg SupportedExtensions { get; }
        IStringsCfg UnsupportedExtensions { get; }
        IIntegerCfg Priority { get; }
        IEnumerable<IProviderProperty> Properties();
    }
}
