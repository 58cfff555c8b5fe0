using System.Collections.Generic;
using JALVIREX.Service.Contracts;
using JALVIREX.Testing.TestPlugins.Core.Currency;

namespace JALVIREX.Testing.TestPlugins.Core
{
    /// <summary>
    /// What a test plugin takes from the harness that hosts it.
    /// </summary>
    public interface IPluginHost
    {
        Dictionary<string, string> GetProviderProperties();

        void UpdateProviderResultProperties(IDictionary<string, ProviderPropertyResult> items);

        void NotifyOperationStatus(OperationStatusInfo statusInfo);

        void NotifyOperationStatus(OperationStatus status);

        void NotifyOperationStatus(OperationStatus status, string statusMessage);

        void UpdateElapsedTime(OperTimingInfo timingInfo);
    }
}
