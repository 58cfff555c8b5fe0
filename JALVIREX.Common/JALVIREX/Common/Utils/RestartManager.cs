using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.Common.Utils
{
    /// <summary>
    /// Asks the Windows Restart Manager which processes hold a file open.
    /// </summary>
    public static class RestartManager
    {
        /// <summary>
        /// The processes that have the file open; a process that has already exited is skipped.
        /// </summary>
        public static IReadOnlyList<Process> GetProcessesUsingFile(string filePath) => Autodesk.Common.Windows.Installer.RestartManager.GetLockingProcesses(filePath);
    }
}
