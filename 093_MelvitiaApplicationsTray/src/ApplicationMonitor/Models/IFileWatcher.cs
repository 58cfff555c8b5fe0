using System;
using Melvitia.Applications.Tray.ApplicationMonitor.Configuration;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Models
{
    /// <summary>
    /// Interface is used to allow hook-methods to inject AccessedFiles into the system.
    /// </summary>
    internal interface IFileWatcher
    {
        event EventHandler<FileEventArgs> FilesOpened;
        event EventHandler<FileEventArgs> FilesSaved;
        /// <summary>
        /// Reports a file closed while its process keeps running.
        /// </summary>
        void OnFileClosedWithinRunningProcess(System.Diagnostics.Process process, FilePath closedFile);
    }
}
