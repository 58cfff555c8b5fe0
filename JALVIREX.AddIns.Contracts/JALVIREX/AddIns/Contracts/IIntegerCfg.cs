using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IIntegerCfg
    {
        int Minimum { get; }
        int Maximum { get; }
        bool ReadOnly { get; }
        int Default { get; }
        int Value { get; }
    }
}
