using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IFilePropertyIn
    {
        string PropId { get; }
        string PropSetId { get; }
        DataTypeEnum PropertyDataType { get; }
        object Value { get; }
    }
}
