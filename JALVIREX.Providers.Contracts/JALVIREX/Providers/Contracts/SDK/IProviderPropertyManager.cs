using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts.SDK
{
    public interface IProviderPropertyManager
    {
        IProviderPropertyValue GetProperty(string propName);
        bool PropertyExists(string propName);
    }
}
