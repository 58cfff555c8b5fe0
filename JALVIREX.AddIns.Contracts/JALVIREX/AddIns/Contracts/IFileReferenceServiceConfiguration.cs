using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    [System.Runtime.InteropServices.Guid("12084b4b-40c4-5503-8fcc-f46c293cb642")]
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
