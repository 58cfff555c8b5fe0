using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface ICustomPropertyCfg
    {
        bool Supported { get; }
        string PropertySetId { get; }
        IEnumerable<DataTypeEnum> DataTypes { get; }
    }
}
