using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts.SDK
{
    /// <summary>A provider property as the provider SDK declares it, with the result it reports.</summary>
    public interface ISdkProviderProperty
    {
        string Name { get; }
        Guid Id { get; }
        string Description { get; }
        bool IsPublic { get; }
        bool ReadOnly { get; }
        string DefaultValue { get; }
        ISdkProviderPropertyResult PropertyResult { get; }
    }
}
