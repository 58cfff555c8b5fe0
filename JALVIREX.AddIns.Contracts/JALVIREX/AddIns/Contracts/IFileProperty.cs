using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IFileProperty
    {
        string PropId { get; }
        string PropSetId { get; }
        DataTypeEnum PropertyDataType { get; }
        object Value { get; set; }
        string Name { get; }
        string DisplayName { get; }
        ReadWriteEnum ReadWrite { get; }
        bool CanRemove { get; }
        bool CanCreateNew { get; }
        ClassificationEnum Classification { get; }
        string GlobalKey { get; }
        object Tag { get; }
        string ProviderId { get; }
        bool IsDefined { get; }
        Exception Exception { get; set; }
    }
}
