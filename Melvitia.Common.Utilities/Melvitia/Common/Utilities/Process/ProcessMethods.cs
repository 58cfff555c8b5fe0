using System.Diagnostics;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Process;

/// <summary>Starts and finds processes (System.Diagnostics.Process behind an interface).</summary>
public sealed class ProcessMethods : IProcessMethods
{
    /// <summary>Opens a program, document or URL the way the shell does (on Unix, where Mono's
    /// shell execute can't open it, through xdg-open).</summary>
    public System.Diagnostics.Process? Start(string fileName)
    {
        try
        {
            return System.Diagnostics.Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
        }
        catch (System.ComponentModel.Win32Exception) when (System.Environment.OSVersion.Platform == System.PlatformID.Unix)
        {
            return System.Diagnostics.Process.Start(new ProcessStartInfo("xdg-open", "\"" + fileName + "\"") { UseShellExecute = false });
        }
    }

    public System.Diagnostics.Process? Start(string fileName, string arguments)
        => System.Diagnostics.Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = true });

    public System.Diagnostics.Process? Start(ProcessStartInfo startInfo)
        => System.Diagnostics.Process.Start(startInfo);

    public System.Diagnostics.Process[] GetProcessesByName(string processName)
        => System.Diagnostics.Process.GetProcessesByName(processName);

    public System.Diagnostics.Process GetCurrentProcess()
        => System.Diagnostics.Process.GetCurrentProcess();
}
