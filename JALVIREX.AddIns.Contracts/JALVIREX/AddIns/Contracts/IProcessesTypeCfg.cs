using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IProcessesTypeCfg
    {
        IEnumerable<ProcessesType> Options { get; }
        bool ReadOnly { get; }
        ProcessesType Default { get; }
        ProcessesType Value { get; }
    }
}
