using System;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.WorkspaceMonitor;
using ExecutionContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext;

namespace Melvitia.Server.Core.WorkspaceMonitor
{
    /// <summary>Watches the drives' workspaces for the files that applications open, lock and save.</summary>
    internal interface IMelvitiaWorkspaceMonitor : IFileMonitorList, IDisposable
    {
        event EventHandler<FileSystemMonitorServiceStatusEventArgs> FileSystemMonitorServiceStatusChanged;

        IWorkspaceMonitor WorkspaceMonitor { get; }

        void Start(ExecutionContext executionContext, IDesktopConnectorServiceInternal service, IPendingTasksManagerInternal pendingTasksManager);

        void CreatePendingTasksFromStartup(ExecutionContext executionContext);

        void AddFolderToMonitor(string folder);

        bool IsFileOpened(ICoreProvider provider, string relativePath);

        void FileIncludedInSyncOpen(ICoreProvider provider, string relativePath, int processId);

        void PrepareFileForOpen(ICoreProvider provider, string relativePath);

        void PrepareFileForOpen(ICoreProvider provider, System.Collections.Generic.IEnumerable<string> relativePaths);

        GlobalProcessFilters GetGlobalProcessFilters();
    }
}
