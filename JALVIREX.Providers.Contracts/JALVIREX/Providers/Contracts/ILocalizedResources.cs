using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface ILocalizedResources
    {
        string CustomPropertyNotSupported { get; }
        string CustomPropertyDataTypeNotSupported { get; }
        string UpdatePropertyNotSupported { get; }
        string ConfigFileNameNotSupplied { get; }
        string ConfigFileLocationNotSetUp { get; }
    }
}
