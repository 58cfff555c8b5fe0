using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IFilePropertyServiceCustomConfiguration
    {
        IBlockPropertyCfg BlockPropertyConfiguration { get; set; }
        string ProviderCustomConfigurationFilePath { get; }
    }
}
