using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IStringsCfg
    {
        bool ReadOnly { get; }
        IEnumerable<string> Default { get; }
        IEnumerable<string> Value { get; }
    }
}
