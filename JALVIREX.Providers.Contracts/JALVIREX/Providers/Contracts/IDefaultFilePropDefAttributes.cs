using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface IDefaultFilePropDefAttributes
    {
        ReadWriteEnum? ReadWrite { get; }
        bool? CanCreateNew { get; }
        ClassificationEnum? Classification { get; }
        string DisplayNameSuffix { get; }
    }
}
