/*
 * Event data for one FileSystemMonitorServiceStatus value, created only inside this assembly and
 * read-only afterwards through the private setter.
 */
namespace Melvitia.Server.WorkspaceMonitor
{
    using System;
    using FileSystemMonitor.Service.Sdk;

    public class FileSystemMonitorServiceStatusEventArgs : EventArgs
    {
        internal FileSystemMonitorServiceStatusEventArgs(FileSystemMonitorServiceStatus status)
        {
            Status = status;
        }

        public FileSystemMonitorServiceStatus Status { get; private set; }
    }
}
