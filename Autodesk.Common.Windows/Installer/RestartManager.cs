using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Autodesk.Common.Windows.Installer;

/// <summary>Which processes hold a file open, asked of the Windows Restart Manager.</summary>
public static class RestartManager
{
    private const int ErrorMoreData = 234;
    private const int CchRmMaxAppName = 255;
    private const int CchRmMaxSvcName = 63;

    /// <summary>The running processes that have the file open (empty when none).</summary>
    /// <exception cref="Win32Exception">The Restart Manager fails.</exception>
    public static List<Process> GetLockingProcesses(string path)
    {
        var key = Guid.NewGuid().ToString();
        Check(RmStartSession(out var session, 0, key));
        try
        {
            Check(RmRegisterResources(session, 1, new[] { path }, 0, null, 0, null));
            uint needed = 0;
            uint count = 0;
            var result = RmGetList(session, out needed, ref count, null, out _);
            var processes = new List<Process>();
            if (result == 0)
                return processes;
            if (result != ErrorMoreData)
                Check(result);
            var infos = new ProcessInfo[needed];
            count = needed;
            Check(RmGetList(session, out needed, ref count, infos, out _));
            for (var i = 0; i < count; i++)
            {
                try
                {
                    processes.Add(Process.GetProcessById(infos[i].Process.ProcessId));
                }
                catch (ArgumentException)
                {
                    // The process ended since the list was made.
                }
            }
            return processes;
        }
        finally
        {
            RmEndSession(session);
        }
    }

    private static void Check(int result)
    {
        if (result != 0)
            throw new Win32Exception(result);
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct UniqueProcess
    {
        public int ProcessId;
        public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct ProcessInfo
    {
        public UniqueProcess Process;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CchRmMaxAppName + 1)]
        public string AppName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CchRmMaxSvcName + 1)]
        public string ServiceShortName;
        public int ApplicationType;
        public uint AppStatus;
        public uint TSSessionId;
        [MarshalAs(UnmanagedType.Bool)]
        public bool Restartable;
    }

    [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
    private static extern int RmStartSession(out uint session, int flags, string key);

    [DllImport("rstrtmgr.dll")]
    private static extern int RmEndSession(uint session);

    [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
    private static extern int RmRegisterResources(uint session, uint fileCount, string[] files, uint applicationCount, UniqueProcess[]? applications, uint serviceCount, string[]? services);

    [DllImport("rstrtmgr.dll")]
    private static extern int RmGetList(uint session, out uint needed, ref uint count, [In, Out] ProcessInfo[]? infos, out uint rebootReasons);
}
