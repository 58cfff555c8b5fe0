using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface IProviderContextInitialization
    {
        void Initialize(JALVIREX.AddIns.Contracts.IConfigurationService addInConfigurationService);
    }
}
