using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Autodesk.Common.Windows.Win32;

public static class NativeMethods
{
    public static class Windows
    {
        /// <summary>Lets the process (or any, with <see cref="WindowsConstants.SpecialProcessId.ASFW_ANY"/>) bring its window to the foreground.</summary>
        /// <exception cref="Win32Exception">The system refuses (this process can't set the foreground window itself).</exception>
        public static void AllowSetForegroundWindow(int processId)
        {
            if (!NativeAllowSetForegroundWindow(processId))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        [DllImport("user32.dll", EntryPoint = "AllowSetForegroundWindow", SetLastError = true)]
        private static extern bool NativeAllowSetForegroundWindow(int processId);

        /// <summary>The desktop window's handle.</summary>
        [DllImport("user32.dll")]
        public static extern System.IntPtr GetDesktopWindow();
    }

    public static class Shell
    {
        /// <summary>Flushes the shell's special-folder cache, so that moved known folders are seen at once.</summary>
        public static void SHFlushSFCache() => NativeSHFlushSFCache();

        [DllImport("shell32.dll", EntryPoint = "SHFlushSFCache")]
        private static extern void NativeSHFlushSFCache();
    }
}
