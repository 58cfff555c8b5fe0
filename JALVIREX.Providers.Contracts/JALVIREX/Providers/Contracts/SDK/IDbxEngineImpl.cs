using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts.SDK
{
    public interface IDbxEngineImpl
    {
        void DbxPropertiesUpdated(IEnumerable<IProviderProperty> properties);
        void Initialize(IProviderPropertyManager propertyManagerInstance);
    }
}
