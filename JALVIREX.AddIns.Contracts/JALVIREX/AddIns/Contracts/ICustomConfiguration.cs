/*
 * Declares a contract that exposes one read-only path to a provider's custom configuration file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface ICustomConfiguration
    {
        string ProviderCustomConfigurationFilePath { get; }
    }
}
