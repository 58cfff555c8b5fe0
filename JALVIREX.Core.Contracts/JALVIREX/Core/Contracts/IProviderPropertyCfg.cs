using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts.AddIns;
using JALVIREX.Common.Utils;

namespace JALVIREX.Core.Contracts
{
    public interface IProviderPropertyCfg
    {
        string Name { get; }
        Guid Id { get; }
        PropertyDataType DataType { get; }
        string Description { get; }
        bool ReadOnly { get; }
        string DefaultValue { get; }
        string ResultPropertyName { get; }
        PropertyDataType ResultDataType { get; }
        string Value { get; }
    }
}
