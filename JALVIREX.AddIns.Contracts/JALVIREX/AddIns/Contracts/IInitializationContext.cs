using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IInitializationContext
    {
        ILogger Logger { get; }
        ICustomConfiguration CustomConfiguration { get; }
        IConfigurationService ConfigurationService { get; }
    }
}
