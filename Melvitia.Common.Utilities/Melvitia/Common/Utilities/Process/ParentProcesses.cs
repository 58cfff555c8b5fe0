using System;
using System.Runtime.InteropServices;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Process;

/// <summary>The parent of a process given by its handle (kernel32 GetProcessId, then <see cref="Processes.GetParentProcess"/>); 0 when unknown.</summary>
public sealed class ParentProcesses : IProcesses
{
    public int GetParentProcessId(IntPtr processHandle)
    {
        var processId = (int)GetProcessId(processHandle);
        if (processId == 0 || !Processes.GetParentProcess(processId, out var parent))
        {
            return 0;
        }

        using (parent)
        {
            return parent!.Id;
        }
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern uint GetProcessId(IntPtr process);
}
