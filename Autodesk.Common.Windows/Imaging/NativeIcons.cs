using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Autodesk.Common.Windows.Imaging;

internal static class NativeIcons
{
    /// <summary>A managed copy of a native icon; the native one is destroyed.</summary>
    internal static Icon TakeIcon(IntPtr handle)
    {
        try
        {
            using var icon = Icon.FromHandle(handle);
            return (Icon)icon.Clone();
        }
        finally
        {
            DestroyIcon(handle);
        }
    }

    [DllImport("user32.dll")]
    private static extern bool DestroyIcon(IntPtr icon);
}
