using System;
using System.Runtime.InteropServices;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// The process error mode of Windows (kernel32). Other systems have no error boxes to
    /// suppress, so there the mode reads as none and setting it does nothing.
    /// </summary>
    internal static class NativeMethods
    {
        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static ErrorModes GetErrorMode() => IsWindows ? Kernel32GetErrorMode() : 0;

        public static ErrorModes SetErrorMode(ErrorModes mode) => IsWindows ? Kernel32SetErrorMode(mode) : 0;

        [DllImport("kernel32.dll", EntryPoint = "GetErrorMode")]
        private static extern ErrorModes Kernel32GetErrorMode();

        [DllImport("kernel32.dll", EntryPoint = "SetErrorMode")]
        private static extern ErrorModes Kernel32SetErrorMode(ErrorModes mode);
    }
}
