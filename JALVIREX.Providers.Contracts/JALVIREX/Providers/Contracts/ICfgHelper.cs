using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface ICfgHelper
    {
        IBoolCfg CreateBoolCfg(string settingName);
        IEnabledStatusCfg CreateEnableStatusCfg(string settingName);
        IIntegerCfg CreateIntegerCfg(string settingName);
        IProcessesTypeCfg CreateProcessesTypeCfg(string settingName);
        IStringsCfg CreateExtensionsStringsCfg(string settingName);
    }
}
