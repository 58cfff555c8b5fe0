namespace Melvitia.Server.Core.WorkspaceMonitor
{
    internal sealed partial class MelvitiaWorkspaceMonitor
    {
        /// <summary>
        /// Detaches the handlers that Initialize attached and disposes the inner monitor.
        /// </summary>
        public void Dispose()
        {
            _workspaceMonitor.FileSystemMonitorServiceStatusChanged -= WorkspaceMonitor_ServiceStatusChangedEvent;
            _workspaceMonitor.FileOpening -= WorkspaceMonitor_FileOpening;
            _workspaceMonitor.FolderOpening -= WorkspaceMonitor_FolderOpening;
            _workspaceMonitor.FilesDeleted -= WorkspaceMonitor_FilesDeleted;
            _workspaceMonitor.FilesEdited -= WorkspaceMonitor_FilesEdited;
            _workspaceMonitor.FilesSaved -= WorkspaceMonitor_FilesSaved;
            _workspaceMonitor.Dispose();
        }
    }
}
