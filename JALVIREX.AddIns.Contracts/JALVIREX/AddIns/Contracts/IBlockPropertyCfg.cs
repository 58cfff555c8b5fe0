using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IBlockPropertyCfg
    {
        bool SupportsBlockProperty { get; }
        IEnumerable<string> BlockFilterNames { get; }
    }
}
