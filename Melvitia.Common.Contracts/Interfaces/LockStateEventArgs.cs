using System;
using System.Collections.Generic;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The processes that hold a file open, after its lock state was worked out again.</summary>
public class LockStateEventArgs : EventArgs
{
    public LockStateEventArgs(string path, IEnumerable<ProcessInfo> lockingProcesses)
    {
        Path = path;
        LockingProcesses = lockingProcesses;
    }

    public string Path { get; }

    public IEnumerable<ProcessInfo> LockingProcesses { get; }
}
