using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Melvitia.Common.Utilities.Process;

/// <summary>
/// Keeps what is known of the processes added to it and raises ProcessExited when one ends; an
/// exited process is forgotten after the retention time given in milliseconds.
/// </summary>
public sealed class ProcessManager : IProcessManager, IDisposable
{
    private readonly object _lock = new object();
    private readonly Dictionary<int, Entry> _processes = new Dictionary<int, Entry>();
    private readonly int _retentionMilliseconds;

    public ProcessManager(int retentionMilliseconds)
    {
        _retentionMilliseconds = retentionMilliseconds;
    }

    public event EventHandler<ProcessEventArgs>? ProcessExited;

    public AddResult Add(int processId) => AddCore(processId, null);

    public void Add(int processId, string? alternateProcessName) => AddCore(processId, alternateProcessName);

    private AddResult AddCore(int processId, string? alternateProcessName)
    {
        lock (_lock)
        {
            if (_processes.TryGetValue(processId, out var known))
            {
                if (alternateProcessName != null)
                {
                    known.Data.AlternateProcessName = alternateProcessName;
                }

                return known.Data.Exited ? AddResult.ProcessAlreadyExited : AddResult.AlreadyAdded;
            }
        }

        System.Diagnostics.Process process;
        try
        {
            process = System.Diagnostics.Process.GetProcessById(processId);
        }
        catch (ArgumentException)
        {
            return AddResult.ProcessNotFound; // not running
        }

        var entry = new Entry(process, new ProcessData(processId, SafeGet(() => process.ProcessName) ?? string.Empty, SafeGet(() => process.MainModule?.FileVersionInfo), SafeGet(() => Is64Bit(process)), alternateProcessName));
        lock (_lock)
        {
            if (_processes.ContainsKey(processId))
            {
                process.Dispose();
                return AddResult.AlreadyAdded;
            }

            _processes.Add(processId, entry);
        }

        process.EnableRaisingEvents = true;
        process.Exited += (s, e) => OnExited(entry);
        if (SafeGet(() => process.HasExited))
        {
            OnExited(entry);
            return AddResult.ProcessAlreadyExited;
        }

        return AddResult.Added;
    }

    public bool TryGet(int processId, out ProcessData processData)
    {
        lock (_lock)
        {
            if (_processes.TryGetValue(processId, out var entry))
            {
                processData = entry.Data;
                return true;
            }
        }

        processData = null!;
        return false;
    }

    public bool AddAndTryGet(int processId, out ProcessData processData)
    {
        Add(processId);
        return TryGet(processId, out processData);
    }

    public void Dispose()
    {
        lock (_lock)
        {
            foreach (var entry in _processes.Values)
            {
                entry.Dispose();
            }

            _processes.Clear();
        }
    }

    private void OnExited(Entry entry)
    {
        lock (_lock)
        {
            if (entry.Data.Exited)
            {
                return;
            }

            entry.Data.Exited = true;
            entry.RemovalTimer = new Timer(_ => Forget(entry), null, _retentionMilliseconds, Timeout.Infinite);
        }

        ProcessExited?.Invoke(this, new ProcessEventArgs(entry.Data));
    }

    private void Forget(Entry entry)
    {
        lock (_lock)
        {
            if (_processes.TryGetValue(entry.Data.Id, out var current) && ReferenceEquals(current, entry))
            {
                _processes.Remove(entry.Data.Id);
            }
        }

        entry.Dispose();
    }

    /// <summary>On Windows: a 64-bit system runs a process as 64-bit unless it runs under WOW64; elsewhere unknown.</summary>
    private static bool? Is64Bit(System.Diagnostics.Process process)
    {
        if (Environment.OSVersion.Platform != PlatformID.Win32NT)
        {
            return null;
        }

        if (!Environment.Is64BitOperatingSystem)
        {
            return false;
        }

        return IsWow64Process(process.Handle, out var wow64) ? !wow64 : (bool?)null;
    }

    [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool IsWow64Process(IntPtr process, out bool wow64Process);

    private static T? SafeGet<T>(Func<T> get)
    {
        try
        {
            return get();
        }
        catch (Exception ex) when (ex is InvalidOperationException || ex is System.ComponentModel.Win32Exception || ex is NotSupportedException)
        {
            return default;
        }
    }

    private sealed class Entry : IDisposable
    {
        public Entry(System.Diagnostics.Process process, ProcessData data)
        {
            Process = process;
            Data = data;
        }

        public System.Diagnostics.Process Process { get; }

        public ProcessData Data { get; }

        public Timer? RemovalTimer { get; set; }

        public void Dispose()
        {
            RemovalTimer?.Dispose();
            Process.Dispose();
        }
    }
}
