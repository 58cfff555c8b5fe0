using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts.SDK
{
    public interface IProviderPropertyValue
    {
        ISdkProviderProperty Property { get; }
        bool IsProviderProperty { get; }
        bool IsAdhocProperty { get; }
        bool Exists { get; }
        string GetValueAsString();
        bool GetValueAsBool();
    }
}
