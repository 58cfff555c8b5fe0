using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Autodesk.Common.Logging;
using Autodesk.Common.Windows.Win32.NativeHelpers;
using Autodesk.Extensions;

using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Server.Core
{
    using Windows = Autodesk.Common.Windows.Win32.NativeHelpers.Windows;

    /// <summary>
    /// Brings a launched process window to the front, polling in the background when the window
    /// does not exist yet.
    /// </summary>
    public static class ProcessWindowManager
    {
        /// <summary>
        /// Retrieves the main window handle for the specified process. The logic
        /// is able to wait for the window to present itself if the process is
        /// really slow to launch.
        /// </summary>
        /// <param name="process">The process.</param>
        public static void BringProcessWindowToFront(IProcess process)
        {
            Check.IsNotNull(process, "process");

            BringProcessWindowToFrontCore(process.MainWindowHandle, process.Id, process.ProcessName, process.StartInfo?.FileName);
        }

        /// <summary>
        /// Retrieves the main window handle for the specified process. The logic
        /// is able to wait for the window to present itself if the process is
        /// really slow to launch.
        /// </summary>
        /// <param name="process">The process.</param>
        public static void BringProcessWindowToFront(Process process)
        {
            Check.IsNotNull(process, "process");

            BringProcessWindowToFrontCore(process.MainWindowHandle, process.Id, process.ProcessName, process.StartInfo?.FileName);
        }

        /// <summary>
        /// Performs the action of resolving the MainWindowHandle for the process and optionally waiting
        /// for it to launch based on providing a null mainWindowHandle and an acceptable processName.
        /// </summary>
        static void BringProcessWindowToFrontCore(IntPtr mainWindowHandle, int processId, string processName, string fileName)
        {

            // A handle already present is used immediately; otherwise the search runs on a pool
            // thread so the caller is never blocked.
            if (mainWindowHandle != IntPtr.Zero)
            {
                Windows.BringToFront(mainWindowHandle);
            }
            else
            {

                // All exceptions are logged and swallowed, because nothing observes this task.
                void Action()
                {
                    try
                    {

                        // Let's wait a bit for the process to start so that we reduce the risk of
                        // hitting this window what might be starting in a another processName,
                        // especially for InventorViewer.
                        Thread.Sleep(100);

                        // try to get process based on process id
                        var currentProcess = AttemptToGetProcessById(processId);

                        // If zero, then wait for a max of 5 seconds for process to finish loading.
                        if (currentProcess == null || currentProcess.MainWindowHandle == IntPtr.Zero)
                        {
                            // Up to 10 tries at 500 ms each, about 5 seconds in total, matching
                            // the open file name against window titles when the process id no
                            // longer resolves.
                            for (var i = 0; i < 10; i++)
                            {
                                Thread.Sleep(500);
                                if (currentProcess != null && !currentProcess.HasExited)
                                {
                                    currentProcess.Refresh();
                                    if (currentProcess.MainWindowHandle != IntPtr.Zero)
                                        break;
                                    continue;
                                }
                                // A null fileName yields a null name here, and the exception that
                                // follows is caught and logged.
                                currentProcess = AttemptToGetProcessWithOpenFile(processName, Path.GetFileName(fileName));
                                if (currentProcess != null)
                                    break;
                            }
                        }

                        // If process loaded, then bring it to the front.
                        if (currentProcess != null && currentProcess.MainWindowHandle != IntPtr.Zero)
                            Windows.BringToFront(currentProcess.MainWindowHandle);
                    }
                    catch (Exception ex)
                    {
                        Logging.Logger?.Log(LogType.Error, Common.Utilities.Tags.Ux, ex, "Unexpected error bringing window to front");
                    }
                }

                Task.Run((Action)Action);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when no process with that id is running.
        /// </summary>
        static Process AttemptToGetProcessById(int processId)
        {
            Process returned;

            try
            {
                // See if we can even get a valid process by Id
                returned = Process.GetProcessById(processId);
            }
            catch (ArgumentException)
            {
                returned = null;
            }

            return returned;
        }

        /// <summary>
        /// Returns the first process of that name whose window title contains the file name,
        /// ignoring case, or null when none matches.
        /// </summary>
        static Process AttemptToGetProcessWithOpenFile(string processName, string fileName)
        {
            // Check for all processes that match processName
            var processes = Process.GetProcessesByName(processName);
            if (processes == null || !processes.Any())
                return null;

            Process returned = null;
            // Both sides are upper-cased with the same culture so the Contains test ignores case.
            var file = fileName.ToUpper(CultureInfo.CurrentCulture);
            foreach (var process in processes)
            {
                // look for one with the file name in the title
                var mainTitle = process.MainWindowTitle;
                if (string.IsNullOrWhiteSpace(mainTitle))
                    continue;

                if (mainTitle.ToUpper(CultureInfo.CurrentCulture).Contains(file))
                {
                    // We've found one that is good
                    returned = process;
                    break;
                }
            }

            return returned;
        }
    }
}
