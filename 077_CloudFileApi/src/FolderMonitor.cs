/*
 * Watches a folder tree with two file-system watchers and turns each created, deleted, renamed or
 * changed event into a workspace-activity hint for the dispatcher helper. Along with each hint
 * goes a callback that, when run, builds the matching file-system notification and passes it to
 * the engine. The first watcher reports names, directories and attributes, and the second reports
 * last-write time and size, so content changes are handled separately from metadata changes. Each
 * handler checks the shared controller's Enabled flag, resolves the path to its long form, and
 * filters it against the optional virtual sync roots before dispatching. Both watchers are created
 * stopped, and Start and Stop switch them together. A buffer overflow on either watcher is raised
 * through BufferOverflow, and other watcher errors are only logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.Events;
using Vanara.PInvoke;
using CloudFileApi.Utilities;
using IFileSystem = Autodesk.Common.IO.IFileSystem;

namespace CloudFileApi
{
    internal sealed class FolderMonitor : IFolderMonitor
    {
        private readonly IFileSystemNotificationFactory _fileSystemNotificationFactory;
        private readonly IWorkspaceActivityHintDispatcherHelper _workspaceActivityHintDispatcherHelper;

        private readonly IFolderMonitorController _folderMonitorController;
        /// <summary>
        /// May be null, and the constructor does not check it; ShouldProcessPath then lets every
        /// path through.
        /// </summary>
        private readonly IVirtualSyncRootsInfo _virtualSyncRootsInfo;
        private readonly IFileSystem _fileSystem;

        /// <summary>
        /// Watcher raises created, deleted, renamed and attribute-change events, while
        /// ModifyWatcher raises only Changed for writes and size changes; both watch the same root
        /// with subdirectories included.
        /// </summary>
        private IFileSystemWatcherEx Watcher { get; }
        private IFileSystemWatcherEx ModifyWatcher { get; }
        private ILogger Logger { get; }
        private Engine Engine { get; }

        /// <summary>
        /// The root passed to the constructor, used in log messages and in the overflow event
        /// arguments.
        /// </summary>
        private string MonitoredPath { get; }

        /// <summary>
        /// Raised from Watcher_Error for an overflow on either watcher; Dispose drops all
        /// subscribers.
        /// </summary>
        public event EventHandler<BufferOverflowEventArgs> BufferOverflow;

        public FolderMonitor(
            string path,
            Engine engine,
            IFileSystemWatcherExFactory fileSystemWatcherFactory,
            IFileSystemNotificationFactory fileSystemNotificationFactory,
            IWorkspaceActivityHintDispatcherHelper workspaceActvitiyHintDispatcherHelper,
            IFolderMonitorController folderMonitorController,
            ILogger logger,
            IFileSystem fileSystem,
            IVirtualSyncRootsInfo virtualSyncRootsInfo)
        {

            // virtualSyncRootsInfo is not checked here because a null value is allowed and means
            // no filtering.
            Check.IsNotNull(path, nameof(path));
            Check.IsNotNull(engine, nameof(engine));
            Check.IsNotNull(fileSystemWatcherFactory, nameof(fileSystemWatcherFactory));
            Check.IsNotNull(fileSystemNotificationFactory, nameof(fileSystemNotificationFactory));
            Check.IsNotNull(workspaceActvitiyHintDispatcherHelper, nameof(workspaceActvitiyHintDispatcherHelper));
            Check.IsNotNull(folderMonitorController, nameof(folderMonitorController));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(fileSystem, nameof(fileSystem));

            _fileSystemNotificationFactory = fileSystemNotificationFactory;
            _workspaceActivityHintDispatcherHelper = workspaceActvitiyHintDispatcherHelper;

            _folderMonitorController = folderMonitorController;
            _virtualSyncRootsInfo = virtualSyncRootsInfo;
            _fileSystem = fileSystem;
            // Entries from this monitor are tagged with the "FolderMonitor" context.
            Logger = logger.CreateContextLogger(new List<string>() { "FolderMonitor" });

            MonitoredPath = path;
            Logger.Log(LogType.Trace, "Starting monitor for {path}...", new object[] { path });

            Engine = engine;

            Watcher = fileSystemWatcherFactory.Create(path);
            Watcher.Error += Watcher_Error;
            Watcher.Created += Watcher_Created;
            // With only attribute and name filters set, this watcher's Changed events go to the
            // metadata handler, not the content handler.
            Watcher.Changed += Watcher_MetadataChanged;
            Watcher.Deleted += Watcher_Deleted;
            Watcher.Renamed += Watcher_Renamed;
            Watcher.NotifyFilter = NotifyFilters.Attributes | NotifyFilters.DirectoryName | NotifyFilters.FileName;
            Watcher.IncludeSubdirectories = true;
            // Left off so that no handler runs until Start is called.
            Watcher.EnableRaisingEvents = false;

            // Second watcher on the same path, with only Changed and Error subscribed, so write
            // and size changes reach Watcher_Changed and are reported with the content-change flag
            // set.
            ModifyWatcher = fileSystemWatcherFactory.Create(path);
            ModifyWatcher.Error += Watcher_Error;
            ModifyWatcher.Changed += Watcher_Changed;
            ModifyWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size;
            ModifyWatcher.IncludeSubdirectories = true;
            ModifyWatcher.EnableRaisingEvents = false;
        }

        public void Start()
        {
            Watcher.EnableRaisingEvents = true;
            ModifyWatcher.EnableRaisingEvents = true;
        }

        public void Stop()
        {
            Watcher.EnableRaisingEvents = false;
            ModifyWatcher.EnableRaisingEvents = false;
        }

        /// <summary>
        /// Returns true for every path when no sync-roots info was given; otherwise true only for
        /// paths inside a virtual sync root.
        /// </summary>
        private bool ShouldProcessPath(string path)
        {
            if (_virtualSyncRootsInfo == null)
            {
                return true;
            }

            return _virtualSyncRootsInfo.IsInVirtualSyncRoot(path.ToFileSystemPath());
        }

        /// <summary>
        /// A rename passes if either end is inside a root, so moves into a root and out of it are
        /// both reported.
        /// </summary>
        private bool ShouldProcessRename(string oldPath, string newPath)
        {
            return ShouldProcessPath(oldPath) || ShouldProcessPath(newPath);
        }

        /// <summary>
        /// Returns the helper's long form of the path only when the item exists and the path is
        /// shorter than CfapiLongPathHelper.MaxPath; in every other case it returns the input
        /// unchanged. For example, a deleted file no longer exists, so Watcher_Deleted gets back
        /// the path exactly as the watcher reported it.
        /// </summary>
        public string GetLongPathOrDefault(string path)
        {
            if (!ExistsFileOrDirectory(path))
            {
                // If the file does not exist we do not resolve to long path
                return path;
            }
            else if (path.Length >= CfapiLongPathHelper.MaxPath)
            {
                // If the path is already greater than MAX_PATH, no need to call GetLongPath
                return path;
            }

            // The item can disappear between the existence check and this call, so
            // FileNotFoundException and CloudFileApiException both fall back to the input path.
            try
            {
                return CfapiLongPathHelper.GetLongPath(path);
            }
            catch (FileNotFoundException)
            {
                return path;
            }
            catch (CloudFileApiException)
            {
                return path;
            }
        }

        /// <summary>
        /// True when either a file or a directory exists at the path.
        /// </summary>
        private bool ExistsFileOrDirectory(string path)
        {
            return _fileSystem.FileExists(path) || _fileSystem.DirectoryExists(path);
        }

        /// <summary>
        /// Handles a rename from the first watcher as a move from the old path to the new one. The
        /// old path usually no longer exists, so it normally stays as reported, while the new path
        /// is resolved.
        /// </summary>
        private void Watcher_Renamed(object sender, ExtendedRenamedEventArgs e)
        {
            if (!_folderMonitorController.Enabled)
            {
                Logger.Log(LogType.Info, "Watcher disabled. Skipping {function}", new object[] { nameof(Watcher_Renamed) });
                return;
            }

            var longPath = GetLongPathOrDefault(e.FullPath);
            var oldLongPath = GetLongPathOrDefault(e.OldFullPath);

            // Skipped only when neither end lies in a virtual sync root.
            if (!ShouldProcessRename(oldLongPath, longPath))
            {
                return;
            }

            _workspaceActivityHintDispatcherHelper.ProcessFileSystemNotification(
                new WorkspaceActivityMoveHint(
                    oldLongPath.ToFileSystemPath(),
                    longPath.ToFileSystemPath(),
                    WorkspaceActivitySource.Datasync),
                () =>
                {
                    // File ids come from the event's new and old properties and are 0 when the
                    // event carries none.
                    var movedNotification = _fileSystemNotificationFactory.CreateMovedFileSystemNotification(
                        longPath,
                        Path.GetFileName(longPath),
                        e.Properties?.FileId ?? 0,
                        oldLongPath,
                        Path.GetFileName(oldLongPath),
                        e.OldProperties?.FileId ?? 0,
                        IFileSystemNotification.NotificationSource.FileSystemMonitor);

                    Engine.NotifyFileSystemChanged(movedNotification);
                });
        }

        /// <summary>
        /// Reports a delete as a Deleted hint plus a deleted notification; the file id is 0 when
        /// the event has no properties.
        /// </summary>
        private void Watcher_Deleted(object sender, ExtendedFileSystemEventArgs e)
        {
            if (!_folderMonitorController.Enabled)
            {
                Logger.Log(LogType.Info, "Watcher disabled. Skipping {function}", new object[] { nameof(Watcher_Deleted) });
                return;
            }

            var longPath = GetLongPathOrDefault(e.FullPath);

            if (!ShouldProcessPath(longPath))
            {
                return;
            }

            _workspaceActivityHintDispatcherHelper.ProcessFileSystemNotification(
                new WorkspaceActivityHint(longPath.ToFileSystemPath(), WorkspaceActivityEventType.Deleted, WorkspaceActivitySource.Datasync),
                () =>
                {
                    var deletedNotification = _fileSystemNotificationFactory.CreateDeletedFileSystemNotification(
                        longPath,
                        Path.GetFileName(longPath),
                        e.Properties?.FileId ?? 0,
                        IFileSystemNotification.NotificationSource.FileSystemMonitor);

                    Engine.NotifyFileSystemChanged(deletedNotification);
                });
        }

        /// <summary>
        /// Reports a creation; unlike the other notifications, the created one is built without a
        /// notification source argument.
        /// </summary>
        private void Watcher_Created(object sender, ExtendedFileSystemEventArgs e)
        {
            if (!_folderMonitorController.Enabled)
            {
                Logger.Log(LogType.Info, "Watcher disabled. Skipping {function}", new object[] { nameof(Watcher_Created) });
                return;
            }
            var longPath = GetLongPathOrDefault(e.FullPath);

            if (!ShouldProcessPath(longPath))
            {
                return;
            }

            _workspaceActivityHintDispatcherHelper.ProcessFileSystemNotification(
                new WorkspaceActivityHint(longPath.ToFileSystemPath(), WorkspaceActivityEventType.Created, WorkspaceActivitySource.Datasync),
                () =>
                {
                    var fileId = e.Properties?.FileId ?? 0;

                    var createdNotification = _fileSystemNotificationFactory.CreateCreatedFileSystemNotification(
                        longPath,
                        Path.GetFileName(longPath),
                        fileId);

                    Engine.NotifyFileSystemChanged(createdNotification);
                });
        }

        /// <summary>
        /// Reports attribute changes from the first watcher as Modified, with the content flag
        /// false on the notification and the hint built without the extra flag.
        /// </summary>
        private void Watcher_MetadataChanged(object sender, ExtendedFileSystemEventArgs e)
        {
            if (!_folderMonitorController.Enabled)
            {
                Logger.Log(LogType.Info, "Watcher disabled. Skipping {function}", new object[] { nameof(Watcher_MetadataChanged) });
                return;
            }
            var longPath = GetLongPathOrDefault(e.FullPath);

            if (!ShouldProcessPath(longPath))
            {
                return;
            }

            _workspaceActivityHintDispatcherHelper.ProcessFileSystemNotification(
                new WorkspaceActivityHint(
                    longPath.ToFileSystemPath(),
                    WorkspaceActivityEventType.Modified,
                    WorkspaceActivitySource.Datasync),
                () =>
                {
                    var lastModified = GetLastModified(e);
                    var modifiedNotification = _fileSystemNotificationFactory.CreateModifiedFileSystemNotification(
                        longPath,
                        Path.GetFileName(longPath),
                        e.Properties?.FileId ?? 0,
                        false,
                        lastModified);

                    Engine.NotifyFileSystemChanged(modifiedNotification);
                });

        }

        /// <summary>
        /// Returns null when the event has no properties or no modification time; otherwise it
        /// converts the time to a DateTimeOffset.
        /// </summary>
        private static DateTimeOffset? GetLastModified(ExtendedFileSystemEventArgs e)
        {
            var lastModificationTime = e.Properties?.LastModificationTime;
            if (lastModificationTime == null)
            {
                return null;
            }

            return Extensions.ToDateTimeOffset(lastModificationTime.Value);
        }

        /// <summary>
        /// Reports write or size changes from ModifyWatcher. It matches Watcher_MetadataChanged
        /// except that both the hint and the notification carry true, marking a content change.
        /// </summary>
        private void Watcher_Changed(object sender, ExtendedFileSystemEventArgs e)
        {
            if (!_folderMonitorController.Enabled)
            {
                Logger.Log(LogType.Info, "Watcher disabled. Skipping {function}", new object[] { nameof(Watcher_Changed) });
                return;
            }
            var longPath = GetLongPathOrDefault(e.FullPath);

            if (!ShouldProcessPath(longPath))
            {
                return;
            }

            _workspaceActivityHintDispatcherHelper.ProcessFileSystemNotification(
                new WorkspaceActivityHint(
                    longPath.ToFileSystemPath(),
                    WorkspaceActivityEventType.Modified,
                    WorkspaceActivitySource.Datasync,
                    true),
                () =>
                {
                    var lastModified = GetLastModified(e);
                    var modifiedNotification = _fileSystemNotificationFactory.CreateModifiedFileSystemNotification(
                        longPath,
                        Path.GetFileName(longPath),
                        e.Properties?.FileId ?? 0,
                        true,
                        lastModified);

                    Engine.NotifyFileSystemChanged(modifiedNotification);
                });
        }

        /// <summary>
        /// Shared by both watchers. An overflow means events may have been lost, so it is logged as
        /// a warning and BufferOverflow is raised with the monitored root; any other exception is
        /// only logged as an error.
        /// </summary>
        private void Watcher_Error(object sender, ErrorEventArgs e)
        {
            var ex = e.GetException();
            if (ex is InternalBufferOverflowException overflowException)
            {
                Logger.Log(LogType.Warn, ex, "FileSystemWatcher buffer overflow in {Path}. Some events may have been lost. Notifying recovery handler.", MonitoredPath);
                BufferOverflow?.Invoke(this, new BufferOverflowEventArgs(MonitoredPath, overflowException));
            }
            else
            {
                Logger.Log(LogType.Error, ex, "FileSystemWatcher error in {Path}", MonitoredPath);
            }
        }

        /// <summary>
        /// Clearing BufferOverflow first drops the reference held by the factory's handler, and
        /// then both watchers are disposed.
        /// </summary>
        public void Dispose()
        {
            //Releasing the event subscribers to prevent memory leaks
            BufferOverflow = null;
            Watcher.Dispose();
            ModifyWatcher.Dispose();
        }
    }
}
