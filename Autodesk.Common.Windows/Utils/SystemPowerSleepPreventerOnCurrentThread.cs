using System;
using System.Runtime.InteropServices;

namespace Autodesk.Common.Windows.Utils;

/// <summary>
/// Keeps the system from sleeping while this thread works, until disposed (Windows thread execution
/// state). Does nothing where there is no such state.
/// </summary>
public sealed class SystemPowerSleepPreventerOnCurrentThread : IDisposable
{
    private const uint EsContinuous = 0x80000000;
    private const uint EsSystemRequired = 0x00000001;
    private bool _active;

    public SystemPowerSleepPreventerOnCurrentThread()
    {
        if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            return;
        _active = SetThreadExecutionState(EsContinuous | EsSystemRequired) != 0;
    }

    public void Dispose()
    {
        if (!_active)
            return;
        SetThreadExecutionState(EsContinuous);
        _active = false;
    }

    [DllImport("kernel32.dll")]
    private static extern uint SetThreadExecutionState(uint esFlags);
}
