using System;
using System.Runtime.InteropServices;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Hardware;

/// <summary>
/// Idle when idling is enabled and no keyboard or mouse input came for the threshold's time (user32
/// GetLastInputInfo). Where that is not available the user counts as not idle.
/// </summary>
public sealed class IdleProvider : IIdleProvider
{
    private readonly IIdleProviderSettings _settings;

    public IdleProvider(IIdleProviderSettings settings)
    {
        _settings = settings;
    }

    public bool IsIdle()
    {
        if (!_settings.IdleEnabled || Environment.OSVersion.Platform != PlatformID.Win32NT)
        {
            return false;
        }

        var info = new LASTINPUTINFO { cbSize = (uint)Marshal.SizeOf(typeof(LASTINPUTINFO)) };
        if (!GetLastInputInfo(ref info))
        {
            return false;
        }

        var idleMilliseconds = unchecked((uint)Environment.TickCount - info.dwTime);
        return TimeSpan.FromMilliseconds(idleMilliseconds) >= _settings.IdleTimeThreshold;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct LASTINPUTINFO
    {
        public uint cbSize;
        public uint dwTime;
    }

    [DllImport("user32.dll")]
    private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);
}
