using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Contracts.AddIns
{
    public interface IAddInProcess
    {
        event Action ShutdownCompleted;
        TimeSpan StartupTimeout { get; }
        int ProcessId { get; }
        bool Shutdown();
    }
}
