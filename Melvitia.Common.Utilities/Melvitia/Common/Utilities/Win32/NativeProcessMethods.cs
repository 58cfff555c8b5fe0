using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Melvitia.Common.Utilities.Win32;

/// <summary>
/// On Windows a close request is WM_CLOSE posted to each top-level window of the process;
/// elsewhere it is the termination signal (SIGTERM) that a process may handle.
/// </summary>
public sealed class NativeProcessMethods : INativeProcessMethods
{
    private const uint WmClose = 0x0010;

    public bool RequestClose(System.Diagnostics.Process process)
    {
        if (process.HasExited)
        {
            return false;
        }

        return System.Environment.OSVersion.Platform == PlatformID.Win32NT ? PostCloseToWindows(process.Id) : SendTerminate(process.Id);
    }

    private static bool PostCloseToWindows(int processId)
    {
        var posted = false;
        EnumWindows((hwnd, _) =>
        {
            GetWindowThreadProcessId(hwnd, out var owner);
            if (owner == processId)
            {
                posted |= PostMessage(hwnd, WmClose, IntPtr.Zero, IntPtr.Zero);
            }

            return true;
        }, IntPtr.Zero);
        return posted;
    }

    private static bool SendTerminate(int processId)
    {
        try
        {
            using var kill = System.Diagnostics.Process.Start(new ProcessStartInfo("kill", "-TERM " + processId) { UseShellExecute = false, CreateNoWindow = true });
            kill?.WaitForExit();
            return kill?.ExitCode == 0;
        }
        catch (Win32Exception)
        {
            return false;
        }
    }

    private delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

    [DllImport("user32.dll")]
    private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

    [DllImport("user32.dll")]
    private static extern uint GetWindowThreadProcessId(IntPtr hwnd, out int processId);

    [DllImport("user32.dll")]
    private static extern bool PostMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);
}
