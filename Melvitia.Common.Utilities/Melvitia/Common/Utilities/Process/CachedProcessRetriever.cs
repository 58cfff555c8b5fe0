using System;
using System.Collections.Concurrent;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Process;

/// <summary>
/// Finds processes by id, keeping each found process so that later lookups of a still-running id don't search
/// the process list again; an exited process is looked up anew (its id may have been reused).
/// </summary>
public sealed class CachedProcessRetriever : IProcessRetriever
{
    private readonly ConcurrentDictionary<int, System.Diagnostics.Process> _processes = new ConcurrentDictionary<int, System.Diagnostics.Process>();

    /// <exception cref="ArgumentException">No process runs with this id.</exception>
    public System.Diagnostics.Process GetProcessById(int processId)
    {
        if (_processes.TryGetValue(processId, out var cached) && !HasExited(cached))
        {
            return cached;
        }

        var process = System.Diagnostics.Process.GetProcessById(processId);
        _processes[processId] = process;
        return process;
    }

    private static bool HasExited(System.Diagnostics.Process process)
    {
        try
        {
            return process.HasExited;
        }
        catch (Exception ex) when (ex is InvalidOperationException || ex is System.ComponentModel.Win32Exception)
        {
            return true;
        }
    }
}
