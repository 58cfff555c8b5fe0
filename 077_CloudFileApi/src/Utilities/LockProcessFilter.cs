/*
 * Decides whether a process touching a file should be tracked for locking, and reports its image
 * path when it can be read. The current process is never tracked. An add-in process whose parent
 * is the current process is not tracked either. Every other process is tracked, including ones
 * that cannot be opened.
 */
using System;
using System.Diagnostics;
using System.Text;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using DataProcesses = Melvitia.Common.Contracts.Interfaces.IProcesses;
namespace CloudFileApi.Utilities;

internal sealed class LockProcessFilter : ILockProcessFilter
{
    private readonly IKernel32 _kernel32;
    private readonly DataProcesses _processes;

    public LockProcessFilter(IKernel32 kernel32, DataProcesses processes)
    {
 Check.IsNotNull(kernel32, nameof(kernel32));
 Check.IsNotNull(processes, nameof(processes));
 _kernel32 = kernel32;
 _processes = processes;
    }

    public bool ShouldTrackProcess(int processId, out string? processPath)
    {
 processPath = null;
 int currentProcessId = Process.GetCurrentProcess().Id;
 if (processId == currentProcessId) {
     processPath = null;
     return false;
 }
 // If opening fails, the process is still tracked and processPath stays null.
 using var hProcess = _kernel32.OpenProcess((uint)Vanara.PInvoke.Kernel32.ProcessAccess.PROCESS_QUERY_LIMITED_INFORMATION, inheritHandle: false, (uint)processId);
 if (!hProcess.IsInvalid) {
     var builder = new StringBuilder(520);
     uint arraySize = (uint)builder.Capacity;
     // A failed name query gives an empty path, not null. An empty path never counts as an add-in,
     // so that process is tracked.
     string? localProcessPath = (_kernel32.QueryFullProcessImageName(hProcess.GetSafeHPROCESS(), 0, builder, ref arraySize)) ? builder.ToString() : string.Empty;
     processPath = localProcessPath;
     if (IsAddInProcess(localProcessPath) && _processes.GetParentProcessId(hProcess.DangerousGetHandle()) == currentProcessId) {
         return false;
     }
 }
 return true;
    }

    /// <summary>
    /// An add-in is recognised either by a leading name prefix or by the executable name at the end
    /// of the path.
    /// </summary>
    private static bool IsAddInProcess(string processInfoPath)
        => processInfoPath.StartsWith("JALVIREX.AddInProcess", StringComparison.OrdinalIgnoreCase) ||
           processInfoPath.EndsWith("AddInProcess.exe", StringComparison.OrdinalIgnoreCase);
}
