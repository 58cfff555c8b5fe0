using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface IFilePropDef
    {
        string Id { get; }
        DataTypeEnum DataType { get; }
        ReadWriteEnum ReadWrite { get; }
        bool CanRemove { get; }
        bool CanCreateNew { get; }
        string DisplayName { get; }
        string DisplayNameSuffix { get; }
        ClassificationEnum Classification { get; }
        string GlobalKey { get; }
    }
}
