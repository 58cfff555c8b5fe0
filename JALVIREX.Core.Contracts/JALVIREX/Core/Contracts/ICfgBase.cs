using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts.AddIns;
using JALVIREX.Common.Utils;

namespace JALVIREX.Core.Contracts
{
    public interface ICfgBase
    {
        IEnabledStatusCfg Enabled { get; }
        IBoolCfg CacheEnabled { get; }
        IBoolCfg ThreadSafe { get; }
        IStringsCfg SupportedExtensions { get; }
        IStringsCfg UnsupportedExtensions { get; }
        IIntegerCfg Priority { get; }
        IEnumerable<IProviderPropertyCfg> Properties { get; }
    }
}
