/*
 * Tracks one add-in's operating-system process together with the gRPC handle used to ask it to
 * stop, and shuts it down in two stages: a graceful request through ProviderProcess, then a forced
 * kill. Process and ProviderProcess are assigned after construction, so until Process is set
 * ProcessId reports -1 and Shutdown returns false.
 */
using System;
using JALVIREX.Common.Contracts.DotNetSystem;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core.gRPC.AddIn;

internal sealed class AddInProcess : JALVIREX.Common.Contracts.AddIns.IAddInProcess
{
    public event Action? ShutdownCompleted;

    /// <summary>
    /// Defaults to 30 seconds; in DEBUG builds the constructor replaces it with an infinite wait.
    /// </summary>
    public TimeSpan StartupTimeout { get; set; } = TimeSpan.FromSeconds(_defaultAddInStartupTimeout);

    private const int _defaultAddInStartupTimeout = 30;

    public AddInProcess()
    {
        SetStartupTimeoutToInfiniteWhenInDebugMode();
    }

    /// <summary>
    /// -1 stands for "no process attached yet".
    /// </summary>
    public int ProcessId => Process?.Id ?? -1;

    public bool Shutdown()
    {
        bool success = ShutdownImpl();
        // Raised whatever the outcome, including when no process was attached.
        ShutdownCompleted?.Invoke();
        return success;
    }

    private bool ShutdownImpl()
    {
        if (Process is null)
        {
            return false;
        }

        // A process that has already exited counts as a successful graceful shutdown, so Kill is
        // attempted only on a live process.
        if (TryGracefulShutdown(Process))
        {
            return true;
        }

        return TryKillProcess(Process);
    }

    private bool TryGracefulShutdown(IProcess process)
    {
        if (process.HasExited)
        {
            return true;
        }

        // Without a gRPC handle there is no graceful path, so the caller falls through to killing
        // the process.
        if (ProviderProcess is null)
        {
            return false;
        }

        ProviderProcess.ShutDown();
        // Waits up to 10,000 ms for the process to exit after the shutdown request.
        return process.WaitForExit((int)TimeSpan.FromSeconds(10).TotalMilliseconds);
    }

    private static bool TryKillProcess(IProcess process)
    {
        try
        {
            process.Kill();
            return true;
        }
        catch (Exception ex) when (ex is InvalidOperationException or System.ComponentModel.Win32Exception)
        {
        }

        return false;
    }

    internal IProcess? Process { get; set; }
    internal IProviderProcess? ProviderProcess { get; set; }

    /// <summary>
    /// The Conditional attribute removes the call in non-DEBUG builds, so release builds keep the
    /// 30-second default; -1 ms means wait forever, which keeps a paused debugger from timing out
    /// add-in startup.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    private void SetStartupTimeoutToInfiniteWhenInDebugMode() => StartupTimeout = TimeSpan.FromMilliseconds(-1);
}
