using System;
using System.AddIn.Hosting;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>An external process that hosts add-ins, wrapping the <see cref="System.AddIn.Hosting.AddInProcess"/> it started.</summary>
public interface IAddInProcess
{
    AddInProcess AddInProcess { get; }

    /// <summary>The process id, or -1 while the process is not running.</summary>
    int ProcessId { get; }

    TimeSpan StartupTimeout { get; set; }

    bool Start();

    bool Shutdown();
}
