using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface IBlockFilterCfgMgr
    {
        IBlockFilterCfg BlockFilterConfig { get; }
        IReadOnlyCollection<string> GetBlockConfigNames { get; }
        void Update(IEnumerable<string> blockNames);
        bool IsFilteredBlockProperty(string propertySetId);
        IBlockFilter GetBlockFilterByGuid(string guid);
    }
}
