using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>
/// Records which add-in processes a host started, one small file per process in the temp folder, so
/// that a stray process can be told apart later; files of processes that have ended are cleared.
/// </summary>
public sealed class AddInProcessIdentity
{
    private readonly string _hostIdentity;
    private readonly string _folder;

    public AddInProcessIdentity(string hostIdentity)
        : this(hostIdentity, Path.Combine(Path.GetTempPath(), "AddInProcessIdentities"))
    {
    }

    public AddInProcessIdentity(string hostIdentity, string folder)
    {
        _hostIdentity = hostIdentity;
        _folder = folder;
    }

    public void WriteAddInProcessIdentity(int addInProcessId, string dataSourceType, string dataSourceName, string dataSourceInstanceName, IList<string>? addLines = null)
    {
        Directory.CreateDirectory(_folder);
        var lines = new List<string> { _hostIdentity, dataSourceType, dataSourceName, dataSourceInstanceName };
        lines.AddRange(addLines ?? Enumerable.Empty<string>());
        File.WriteAllLines(GetPath(addInProcessId), lines);
    }

    /// <summary>Deletes the files of processes that no longer run. Returns how many were deleted.</summary>
    public int ClearAllOrphanedAddInProcessIdentities()
    {
        if (!Directory.Exists(_folder))
        {
            return 0;
        }

        int cleared = 0;
        foreach (string file in Directory.GetFiles(_folder, "*.id"))
        {
            if (int.TryParse(Path.GetFileNameWithoutExtension(file), out int processId) && IsRunning(processId))
            {
                continue;
            }

            File.Delete(file);
            cleared++;
        }

        return cleared;
    }

    private string GetPath(int processId) => Path.Combine(_folder, processId + ".id");

    private static bool IsRunning(int processId)
    {
        try
        {
            using var process = Process.GetProcessById(processId);
            return !process.HasExited;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }
}
