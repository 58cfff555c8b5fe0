using System;
using System.IO;
using System.Linq;
using System.Management;

namespace Melvitia.Common.Utilities.Process;

/// <summary>
/// Who runs a process and which process started it: on Windows through WMI, elsewhere from /proc and /etc/passwd.
/// </summary>
public static class Processes
{
    /// <summary>The account running the process, as DOMAIN\USER; false when it can't be read.</summary>
    public static bool GetProcessOwner(this System.Diagnostics.Process process, out string? owner)
    {
        owner = null;
        try
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                foreach (ManagementObject wmiProcess in Query(process.Id))
                {
                    var names = new object[2];
                    if (Convert.ToInt32(wmiProcess.InvokeMethod("GetOwner", names)) == 0)
                    {
                        owner = names[1] + "\\" + names[0];
                    }
                }
            }
            else
            {
                var uid = StatusField(process.Id, "Uid:");
                var account = File.ReadAllLines("/etc/passwd").Select(l => l.Split(':')).FirstOrDefault(f => f.Length > 2 && f[2] == uid);
                owner = account == null ? null : Environment.UserDomainName + "\\" + account[0];
            }
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ManagementException || ex is InvalidOperationException)
        {
            owner = null;
        }

        return owner != null;
    }

    /// <summary>The process that started the given one; false when it is unknown or no longer runs.</summary>
    public static bool GetParentProcess(int processId, out System.Diagnostics.Process? parentProcess)
    {
        parentProcess = null;
        try
        {
            var parentId = Environment.OSVersion.Platform == PlatformID.Win32NT
                ? Query(processId).Cast<ManagementObject>().Select(p => Convert.ToInt32(p["ParentProcessId"])).FirstOrDefault()
                : int.Parse(File.ReadAllText($"/proc/{processId}/stat").Split(')').Last().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);
            parentProcess = parentId > 0 ? System.Diagnostics.Process.GetProcessById(parentId) : null;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ManagementException || ex is ArgumentException || ex is FormatException)
        {
            parentProcess = null;
        }

        return parentProcess != null;
    }

    private static ManagementObjectCollection Query(int processId)
        => new ManagementObjectSearcher("SELECT ProcessId, ParentProcessId FROM Win32_Process WHERE ProcessId = " + processId).Get();

    private static string? StatusField(int processId, string field)
        => File.ReadAllLines($"/proc/{processId}/status").Where(l => l.StartsWith(field, StringComparison.Ordinal))
            .Select(l => l.Substring(field.Length).Split(new[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries)[0]).FirstOrDefault();
}
