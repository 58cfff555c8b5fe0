/*
 * Exposes the Win32 AttachConsole call so a windowed process can write to the console of the
 * process that started it.
 */
using System;
using System.Runtime.InteropServices;

namespace Melvitia.Applications.AppHandler.Common
{
    public static class NativeMethods
    {
        /// <summary>
        /// The value AttachConsole treats as the parent process rather than as a process id.
        /// </summary>
        public const UInt32 ATTACH_PARENT_PROCESS = 0xFFFFFFFF;

        /// <summary>
        /// See: https://msdn.microsoft.com/en-us/library/windows/desktop/ms682494%28v=vs.85%29.aspx
        /// </summary>
        /// <param name="dwProcessId">
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms683155%28v=vs.85%29.aspx
        /// </param>
        public static bool AttachConsole(UInt32 dwProcessId)
        {
            // Returns false when attaching fails. SetLastError keeps the error code for
            // Marshal.GetLastWin32Error.
            return InternalNativeMethods.AttachConsole(dwProcessId);
        }

        private static class InternalNativeMethods
        {
            [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Winapi)]
            internal static extern bool AttachConsole(UInt32 dwProcessId);
        }
    }
}
