using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface IFilePropertyCfgMgr
    {
        ICustomPropertyCfg CustomProperty { get; }
        IReadOnlyDictionary<string, IKnownPropertySetConfiguration> KnownPropertySetConfigurations { get; }
        IUnknownPropertySetConfiguration UnknownPropertySetConfiguration { get; }
        IFilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId, DataTypeEnum dataType, string providerId = "");
    }
}
