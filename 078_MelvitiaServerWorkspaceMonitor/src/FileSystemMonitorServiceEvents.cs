/*
 * Receives object events from the file system monitor service SDK and forwards each one to the
 * WorkspaceMonitor given at construction, dropping events that arrive while that monitor is not
 * running and rejecting a null event with ArgumentNullException.
 */
using System;
using FileSystemMonitor.Service.Sdk;
using FileSystemMonitorService = FileSystemMonitor.Service.Sdk.FileSystemMonitorService;

namespace Melvitia.Server.WorkspaceMonitor
{
    class FileSystemMonitorServiceEvents : FileSystemMonitorServiceEventsBase
    {
        public FileSystemMonitorServiceEvents(WorkspaceMonitor wsMonitor)
        {
            this.WorkspaceMonitor = wsMonitor;
        }

        private WorkspaceMonitor WorkspaceMonitor { get; set; }

        public override void FileSystemObjectEvent(FileSystemMonitorService.ObjectEvent args)
        {
            if (args == null)
            {
                throw new System.ArgumentNullException("args");
            }

            if (this.WorkspaceMonitor.IsRunning)
            {
                this.WorkspaceMonitor.ProcessFileSystemObjectEvent(args);
            }
        }

    }
}
