using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IEnabledStatusCfg
    {
        IEnumerable<EnabledStatus> Options { get; }
        bool ReadOnly { get; }
        EnabledStatus Default { get; }
        EnabledStatus Value { get; }
    }
}
