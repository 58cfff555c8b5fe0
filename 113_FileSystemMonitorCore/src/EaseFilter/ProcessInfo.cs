/*
 * Holds a process's id, name and per-process configuration, and wraps one such record as event
 * arguments.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace FileSystemMonitor.Core.EaseFilter
{
    [ExcludeFromCodeCoverage]
    class ProcessInfo
    {
        public ProcessInfo(int processId, string processName)
        {
            ProcessId = processId;
            ProcessName = processName;
            // Starts with a default built in the same argument order _ConvertProcessConfig uses:
            // events on, files kept open, no auto-sync, sync-on-open, filters or version, and lock
            // suppression and silent sync off.
            ProcessCfg = new ProcessConfig(ProcessName, true, true, null, null, null, null, false, false);
            FileEventFired = false;
        }

        public int ProcessId { get; private set; }

        public string ProcessName { get; private set; }

        public ProcessConfig ProcessCfg { get; set; }

        public bool FileEventFired { get; internal set; }
    }

    [ExcludeFromCodeCoverage]
    class ProcessExitedEventArgs : EventArgs
    {
        internal ProcessExitedEventArgs(ProcessInfo processInfo)
        {
            ProcessInfo = processInfo;
        }

        public ProcessInfo ProcessInfo { get; private set; }
    }
}
