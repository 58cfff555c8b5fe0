using System;

namespace JALVIREX.Testing.TestPlugins.Core
{
    /// <summary>
    /// How long an operation took in the manager, in the providers and through the service.
    /// </summary>
    public class OperTimingInfo
    {
        public TimeSpan? TotalMgrExecutionTime { get; set; }

        public TimeSpan? TotalProviderExecutionTime { get; set; }

        public TimeSpan? TotalServiceExecutionTime { get; set; }
    }
}
