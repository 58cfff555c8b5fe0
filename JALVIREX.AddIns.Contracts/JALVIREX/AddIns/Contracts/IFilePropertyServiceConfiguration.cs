using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    [System.Runtime.InteropServices.Guid("1731a058-bf61-5f6a-b24a-4ee9f076d0e3")]
    public interface IFilePropertyServiceConfiguration
    {
        IBoolCfg SupportCustomConfiguration { get; }
        IEnabledStatusCfg Enabled { get; }
        IBoolCfg CacheEnabled { get; }
        IBoolCfg ThreadSafe { get; }
        IStringsCfg SupportedExtensions { get; }
        IStringsCfg UnsupportedExtensions { get; }
        IIntegerCfg Priority { get; }
        IEnumerable<IProviderProperty> Properties();
    }
}
