using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IProviderProperty
    {
        string Name { get; }
        Guid Id { get; }
        PropertyDataType DataType { get; }
        string Description { get; }
        bool IsPublic { get; }
        bool ReadOnly { get; }
        string DefaultValue { get; }
        string ResultPropertyName { get; }
        PropertyDataType ResultDataType { get; }
        bool ResultIsGlobal { get; }
    }
}
