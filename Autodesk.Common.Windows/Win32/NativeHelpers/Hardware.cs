using System;
using System.Runtime.InteropServices;

namespace Autodesk.Common.Windows.Win32.NativeHelpers;

/// <summary>The user's input on this machine.</summary>
public static class Hardware
{
    /// <summary>
    /// How long since the user last used the keyboard or mouse. Where the system doesn't say (not
    /// Windows, or the call fails) the user counts as active: zero.
    /// </summary>
    public static TimeSpan GetIdleTime()
    {
        if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            return TimeSpan.Zero;
        var info = new LastInputInfo { Size = (uint)Marshal.SizeOf(typeof(LastInputInfo)) };
        if (!GetLastInputInfo(ref info))
            return TimeSpan.Zero;
        return TimeSpan.FromMilliseconds(unchecked((uint)Environment.TickCount - info.Time));
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct LastInputInfo
    {
        public uint Size;
        public uint Time;
    }

    [DllImport("user32.dll")]
    private static extern bool GetLastInputInfo(ref LastInputInfo info);
}
