using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IBoolCfg
    {
        IEnumerable<bool> Options { get; }
        bool ReadOnly { get; }
        bool Default { get; }
        bool Value { get; }
    }
}
