using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Google.Protobuf;
using Google.Protobuf.Collections;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs.Extensions;

namespace JALVIREX.AddIns.Protobufs
{
    public sealed partial class BlockPropertyCfg : IBlockPropertyCfg
    {
        public BlockPropertyCfg(bool supportsBlockProperty, IEnumerable<string> blockFilterNames) : this()
        {
            SupportsBlockProperty = supportsBlockProperty;
            if (blockFilterNames != null) BlockFilterNames.Add(blockFilterNames);
        }

        IEnumerable<string> IBlockPropertyCfg.BlockFilterNames => BlockFilterNames;
    }
}
