using System;
using System.Diagnostics;
using System.IO;
using Autodesk.Common.Logging;
using callback.ShellBoost.Core;

namespace Melvitia.ShellBoost
{
    internal partial class ShellServer
    {
        /// <summary>
        /// Undoes Mount: Explorer is told the drive is gone, the server stops, the 32-bit extension
        /// is unregistered and the junction's desktop.ini is deleted. An instance that is not
        /// mounted is left as it is. When the session ends Explorer is closing, so no notification
        /// is sent and calls in progress are not waited for.
        /// </summary>
        public void Dismount(bool sessionEnding)
        {
            if (!_mounted)
            {
                return;
            }

            if (!sessionEnding)
            {
                SendDriveRemovedNotification();
            }

            Stop(sessionEnding ? ServerStopOptions.None : ServerStopOptions.WaitForCallsToComplete);
            UnsubscribeToHostApplicationEvents();
            Unregister32BitNse();
            DeleteDesktopIni();

            _mounted = false;
        }

        /// <summary>
        /// Registers ("register") or unregisters ("unregister") the 32-bit extension with the
        /// 32-bit regsvr32 of Windows, for the current user or the machine as the server registers
        /// itself, so that 32-bit programs see the drive too. A failure is logged, not thrown.
        /// </summary>
        private void Update32BitNse(string action)
        {
            string x86Location = _namespaceExtensionInfo.X86ExtensionLocation;
            string regsvr32 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), "regsvr32.exe");

            string arguments = "/s ";
            if (action == "unregister")
            {
                arguments += "/u ";
            }

            if (_registrationMode == RegistrationMode.User)
            {
                arguments += "/n /i:user ";
            }

            arguments += "\"" + x86Location + "\"";

            try
            {
                using var process = Process.Start(new ProcessStartInfo(regsvr32, arguments)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                });
                process?.WaitForExit();
                if (process is not null && process.ExitCode != 0)
                {
                    Logger?.Log(LogType.Warning, "regsvr32 {Action} of {Location} ended with {ExitCode}", action, x86Location, process.ExitCode);
                }
            }
            catch (Exception ex)
            {
                Logger?.Log(LogType.Warning, null, null, ex, "Unable to {Action} {Location}", action, x86Location);
            }
        }
    }
}
