using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Reflection;

namespace FileSystemMonitor.Core.EaseFilter
{
    internal static class Utils
    {
        /// <summary>
        /// Verify is the EaseFilter driver is installed in the system.  Checking for both
        /// names the driver has taken over the years.  Newer driver versions will register
        /// the name EaseFlt.
        /// </summary>
        internal static bool IsFilterDriverInstalled()
        {
            // The check short-circuits: the second WMI query runs only when the first finds
            // nothing.
            return IsFilterDriverInstalled("EaseFilter")|| IsFilterDriverInstalled("EaseFlt");
        }
        
        /// <summary>
        /// Verify if a filter driver with the passed name is installed in the system.
        /// </summary>
        internal static bool IsFilterDriverInstalled(string filterDriverName)
        {
            // Backslashes are escaped before single quotes so that the quote escapes are not
            // doubled, and the name fits inside the WQL string literal. A null name is queried as
            // an empty one.
            string escapedDriverName = (filterDriverName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            var systemDriverQuery = new SelectQuery("Win32_SystemDriver");                                    // Query system drivers.
            systemDriverQuery.Condition = "Name = '" + escapedDriverName + "'";                               // Filter driver by name
            var searcher = new ManagementObjectSearcher(systemDriverQuery);                                   // Search for the installed driver
            return (searcher.Get().Count > 0);
        }

        /// <summary>
        /// Returns true only when both EaseFlt.sys beside the entry assembly and the installed copy
        /// exist and their last write times differ; versions are not compared. The version infos
        /// are filled for whichever files exist, even when false is returned.
        /// </summary>
        internal static bool IsDriverChanged(out FileVersionInfo? localFileVersionInfo, out FileVersionInfo? installedFileVersionInfo)
        {
            installedFileVersionInfo = null;
            localFileVersionInfo = null;
            bool upgradeDriver = false;

            string easeFltSysFile = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "EaseFlt.sys");

            if (File.Exists(easeFltSysFile))
            {
                localFileVersionInfo = FileVersionInfo.GetVersionInfo(easeFltSysFile);
                 
                string installedSysFile = Path.Combine(Environment.SystemDirectory, "drivers\\easeflt.sys");
                if (File.Exists(installedSysFile))
                {
                    installedFileVersionInfo = FileVersionInfo.GetVersionInfo(installedSysFile);

                    FileInfo installedFileInfo = new FileInfo(installedSysFile);
                    FileInfo selectedFileInfo = new FileInfo(easeFltSysFile);
                    if (installedFileInfo.LastWriteTime != selectedFileInfo.LastWriteTime)
                    {
                        return true;
                    }
                }
            }

            return upgradeDriver;
        }
    }
}
