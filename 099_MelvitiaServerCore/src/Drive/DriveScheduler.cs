/*
 * Schedules work on a drive without doing it directly: each method builds a pending task and
 * queues it with the pending tasks manager, keyed by the execution context's parent window handle.
 * Tasks receive the desktop connector service, the task manager, the drive id and paths reduced to
 * strings. The caller's execution context is attached through SharedExecutionContext.
 */
namespace Melvitia.Server.Core.Drive
{
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Common.IO;
    using Autodesk.Extensions;
    using Melvitia.Server.Core.Drive.Interfaces;
    using Melvitia.Server.Core.PendingTasks;
    using Melvitia.Server.Core.Providers;
    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    internal class DriveScheduler : IDriveScheduler
    {
        private readonly IDesktopConnectorServiceInternal _desktopConnectorService;
        private readonly IPendingTasksManagerInternal _pendingTaskManager;

        public DriveScheduler(IDesktopConnectorServiceInternal desktopConnectorService, IPendingTasksManagerInternal pendingTaskManager)
        {
            _desktopConnectorService = desktopConnectorService;
            _pendingTaskManager = pendingTaskManager;
        }

        public void ScheduleCreateFolders(IDrive drive, CoreExecutionContext executionContext, IEnumerable<FolderRelativePath> relativePathOfEmptyFolders) // Phase 1 of Add-Empty-Folders.
        {
            Check.IsNotNull(drive, "drive");
            Check.IsNotNull(executionContext, "executionContext");
            Check.IsNotNull(relativePathOfEmptyFolders, "relativePathOfEmptyFolders");

            // Folder paths are reduced to their string values, and the caller's context is shared
            // with the task instead of creating a new one.
            var task = new PendingAddEmptyFoldersPhase2(_desktopConnectorService, _pendingTaskManager, drive.Id, relativePathOfEmptyFolders.Select(p => p.Value).ToArray()) { SharedExecutionContext = executionContext };
            _pendingTaskManager.AddPendingTask(executionContext.ParentWindowHandle, task);
        }

        public void SchedulePhase2Upload(IDrive drive, CoreExecutionContext executionContext, CoreItem destinationFolder, IEnumerable<FileRelativePath> relativePathsOfFilesToUpload)
        {
            Check.IsNotNull(drive, "drive");
            Check.IsNotNull(executionContext, "executionContext");
            Check.IsNotNull(destinationFolder, "destinationFolder");
            Check.IsNotNull(relativePathsOfFilesToUpload, "relativePathsOfFilesToUpload");

            // The destination folder is turned into a path relative to the drive's workspace root,
            // because the task takes a relative folder rather than a CoreItem. Both calls throw if
            // the provider cannot compute a workspace path.
            var baseFolder = drive.GetWorkspacePath(drive.RootItem);
            var destinationPath = drive.GetWorkspacePath(destinationFolder);
            var relativePath = Autodesk.Common.IO.Directory.RelativePathFromFullPath(baseFolder, destinationPath);
            var task = new PendingAddFilesPhase2(_desktopConnectorService, _pendingTaskManager, drive.Id, relativePath, relativePathsOfFilesToUpload.Select(p => p.Value).ToArray(), false, true) { SharedExecutionContext = executionContext };
            // Queued under the caller's window handle, the same as the empty-folder task.
            _pendingTaskManager.AddPendingTask(executionContext.ParentWindowHandle, task);
        }
    }
}
