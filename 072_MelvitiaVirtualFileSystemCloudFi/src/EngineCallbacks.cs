/*
 * Implements the callbacks that a Windows cloud-files sync engine invokes on a mounted drive. It
 * turns local file-system notifications into queued create, update, move and delete work on the
 * virtual file system dispatcher, and it serves hydration requests by streaming downloads into
 * placeholders. Notifications enter through NotifyFilesystemChangedAsync and fan out by type.
 * Moves are classified by whether each end lies outside the workspace or is filtered, and some
 * become synthetic create and delete notifications that re-enter the same handlers. Every create
 * path converts the item into a placeholder carrying a tracked or temporary FileSystemId, which
 * hydration later deserializes to pick the remote file. Hydration runs a download writer and a
 * pipe reader concurrently, maps failures to status codes, and may repair the placeholder's size
 * or timestamps.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipelines;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Notifications;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using CloudFileApi;
using Directory = Autodesk.Common.IO.Directory;
using ExceptionUtils = Melvitia.Common.Utilities.Exceptions.ExceptionUtils;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;
using NotificationSource = CloudFileApi.IFileSystemNotification.NotificationSource;
using Path = System.IO.Path;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// All collaborators are injected once and never reassigned, and the class keeps no mutable
    /// state of its own, so any coordination between concurrent callbacks rests with the
    /// dispatcher, placeholder factory and lock manager it calls.
    /// </summary>
    internal sealed class EngineCallbacks : IFileSystemDispatch
    {
        private readonly IMountedDrive _drive;
        private readonly ICfapiSyncFilter _syncFilter;
        private readonly IVirtualFileSystemDispatcher _dispatcher;
        /// <summary>
        /// Receives the implicit lock acquire and release calls driven by ObjectLocksChanged.
        /// </summary>
        private readonly IImplicitLockManager _lockManager;
        private readonly IWriteOnlyCustomPropertyManager _propertyManager;
        private readonly IPlaceholderFactory _placeholderFactory;
        /// <summary>
        /// Checked at the start of both hydration methods; when sync is off they return OfflineMode
        /// without touching the placeholder or the network.
        /// </summary>
        private readonly ISyncStatusEnabled _syncStatusEnabled;
        private readonly IDesktopNotificationService _notificationService;
        private readonly IFileSystemNotificationFactory _fileSystemNotificationFactory;
        private readonly ICloudFilterApiFactory _cloudFilterApiFactory;
        /// <summary>
        /// Supplies the download pipe size used for back-pressure during hydration, and the
        /// ClearInSyncOnFileModify switch that enables last-write-time alignment after a successful
        /// hydration.
        /// </summary>
        private readonly IEngineCallbackSettings _engineCallbackSettings;
        private readonly IFileSystemIdMethods _fileSystemIdMethods;
        /// <summary>
        /// Consulted only for tracked files whose placeholder reports modified data; when it says
        /// to avoid sync, the placeholder is marked in sync instead of an update being queued.
        /// </summary>
        private readonly IStructuredStorageApiChangeFilter _structuredStorageApiChangeFilter;
        /// <summary>
        /// Told the path whenever hydration ends with DiskFull.
        /// </summary>
        private readonly IInsufficientDiskSpaceReporter _insufficientDiskSpaceReporter;

        private ILogger Logger { get; }

        public EngineCallbacks(
            ILogger logger,
            IMountedDrive drive,
            ICfapiSyncFilter syncFilter,
            IVirtualFileSystemDispatcher dispatcher,
            IImplicitLockManager lockManager,
            IWriteOnlyCustomPropertyManager propertyManager,
            IPlaceholderFactory placeholderFactory,
            ISyncStatusEnabled syncStatusEnabled,
            IDesktopNotificationService notificationService,
            IFileSystemNotificationFactory fileSystemNotificationFactory,
            ICloudFilterApiFactory cloudFilterApiFactory,
            IEngineCallbackSettings engineCallbackSettings,
            IFileSystemIdMethods fileSystemIdMethods,
            IStructuredStorageApiChangeFilter structuredStorageApiChangeFilter,
            IInsufficientDiskSpaceReporter insufficientDiskSpaceReporter)
        {
            _drive = drive;
            _syncFilter = syncFilter;
            _dispatcher = dispatcher;
            _lockManager = lockManager;
            _propertyManager = propertyManager;
            _placeholderFactory = placeholderFactory;
            _syncStatusEnabled = syncStatusEnabled;
            _notificationService = notificationService;
            _fileSystemNotificationFactory = fileSystemNotificationFactory;
            _cloudFilterApiFactory = cloudFilterApiFactory;
            _engineCallbackSettings = engineCallbackSettings;
            _fileSystemIdMethods = fileSystemIdMethods;
            _structuredStorageApiChangeFilter = structuredStorageApiChangeFilter;
            _insufficientDiskSpaceReporter = insufficientDiskSpaceReporter;

            // Log entries from this class carry the class name as their context.
            Logger = logger.CreateContextLogger(new[] { nameof(EngineCallbacks) }, null);
        }

        /// <summary>
        /// Maps the engine's report of which processes hold a file open onto implicit locks.
        /// Filtered paths are ignored. A non-empty list acquires a lock attributed to the first
        /// process only, and an empty list releases the lock, so a later report with no processes
        /// undoes an earlier acquire.
        /// </summary>
        public void ObjectLocksChanged(string path, IEnumerable<ProcessInfo> processInfos)
        {
            var filePath = new FilePath(path);
            if (_syncFilter.AvoidSync(filePath) == true)
                return;

            if (processInfos.Any())
            {
                _lockManager.AcquireImplicitLock(filePath, processInfos.FirstOrDefault());
            }
            else
            {
                _lockManager.ReleaseImplicitLock(filePath);
            }
        }

        /// <summary>
        /// Entry point for file-system notifications. Opened and closed notifications are dropped,
        /// and the other four kinds go to their handlers; any other type hits the default branch
        /// and is ignored. ImportDirectoryAsync calls back into this method for each child of a new
        /// folder, so it runs re-entrantly during folder creates.
        /// </summary>
        public async Task NotifyFilesystemChangedAsync(IFileSystemNotification notification)
        {
            // Returning before the performance log means open and close events cost only the two
            // type checks.
            if (notification is IOpenedFileSystemNotification || notification is IClosedFileSystemNotification)
            {
                return;
            }

            // The performance log wraps the whole dispatch, so its timing includes every awaited
            // handler and any recursive directory import beneath it.
            using (Logger.CreatePerformanceLog(LogType.Debug, null, null, "NotifyFilesystemChanged {Notification}`", notification.ToString()))
            {
                switch (notification)
                {
                    case ICreatedFileSystemNotification created:
                        await OnFileSystemCreatedNotificationAsync(created).ConfigureAwait(false);
                        break;
                    case IDeletedFileSystemNotification deleted:
                        OnFileSystemDeletedNotification(deleted);
                        break;
                    case IModifiedFileSystemNotification modified:
                        await OnFileSystemModifiedNotificationAsync(modified);
                        break;
                    case IMovedFileSystemNotification moved:
                        await OnFileSystemMovedNotificationAsync(moved).ConfigureAwait(false);
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Classifies a move by whether each end is ignored (outside the workspace or filtered) and
        /// handles four combinations. If both ends are ignored, only the destination is excluded
        /// from sync. Tracked-to-ignored becomes an untrack of the destination plus a synthetic
        /// delete of the old path. Ignored-to-tracked becomes a synthetic create at the new path.
        /// Tracked-to-tracked goes to HandleValidMove. For example, moving a file from inside the
        /// workspace to a folder outside it gives source false and destination true, so the old
        /// path is deleted remotely.
        /// </summary>
        private async Task OnFileSystemMovedNotificationAsync(IMovedFileSystemNotification moved)
        {
            bool destinationPathIgnored = ShouldIgnoreMovePath(moved.Path);
            var sourcePathIgnored = ShouldIgnoreMovePath(moved.OldPath);

            if (sourcePathIgnored && destinationPathIgnored)
            {
                Logger.Log(LogType.Debug, null, null, null, "SourcePathIgnored: true, DestinationPathIgnored: true: for '{OldPath}'->'{NewPath}'", moved.OldPath, moved.Path);
                // Technically, we should never get to this spot because CfApi will not do an IMoveFileRecord if the source and destination restrictions are the same: 
                // https://docs.microsoft.com/en-us/previous-versions/windows/desktop/cfapi/cf-sync-filter-callback-parameters#path
                SetFileAvailabilityStatusToExcluded(moved.Path);
                return;
            }

            if (!sourcePathIgnored && destinationPathIgnored)
            {
                //This means we have template files or some other that IS managed by Melvitia, but should not be moved to the cloud.
                Logger.Log(LogType.Debug, null, null, null, "SourcePathIgnored: false, DestinationPathIgnored: true: for '{OldPath}'->'{NewPath}'", moved.OldPath, moved.Path);

                // With wait false the revert runs on its own task and this call does not wait for
                // it; any revert error is only logged inside that task.
                await UntrackFileAsync(moved.Path, false);
                //We are basically "deleting" the source of the move.
                var deleted = _fileSystemNotificationFactory.CreateDeletedFileSystemNotification(moved.OldPath, moved.OldName, moved.OldFileId, moved.Source, moved.ProcessInfo);
                OnFileSystemDeletedNotification(deleted);
                SetFileAvailabilityStatusToExcluded(moved.Path);
                return;
            }

            if (sourcePathIgnored && !destinationPathIgnored)
            {
                Logger.Log(LogType.Debug, null, null, null, "SourcePathIgnored: true, DestinationPathIgnored: false: for '{OldPath}'->'{NewPath}'", moved.OldPath, moved.Path);
                //This means the file has been moved from a location we ignore to a watched location. Example, they have done an 'import' type of action where they might move a file from a temp directory that we ignore 
                //to a new location inside the project directory that does get synced to the cloud. We need to treat this as a create at the new path.
                var created = _fileSystemNotificationFactory.CreateCreatedFileSystemNotification(moved.Path, moved.Name, moved.FileId, moved.ProcessInfo);
                await OnFileSystemCreatedNotificationAsync(created).ConfigureAwait(false);
                return;
            }

            Logger.Log(LogType.Debug, null, null, null, "SourcePathIgnored: false, DestinationPathIgnored: false: for '{OldPath}'->'{NewPath}'", moved.OldPath, moved.Path);

            await HandleValidMove(moved);
        }

        /// <summary>
        /// Handles a move where both ends are inside the workspace and unfiltered. Moves made by
        /// the application itself are skipped. If nothing is tracked at the old path, the move is
        /// treated as a create. A folder takes one of three routes: no-op, a queued folder move
        /// within one subscription folder, or a create at the new path followed by a delete of the
        /// old one. A file first queues a delete of any item already tracked at the destination and
        /// then queues the move.
        /// </summary>
        private async Task HandleValidMove(IMovedFileSystemNotification moved)
        {
            if (moved.Source == NotificationSource.InAppCode)
            {
                return; //the app code has already moved these. 
            }

            //We know this is a "within tracked" folder move 
            var trackedFileInfo = _dispatcher.GetLocallyTrackedFileInfo(new FileSystemPath(moved.OldPath), out var _);
            // Null means the old path was never tracked, as when a temporary file is renamed onto
            // its final name, so there is nothing to move remotely and a create at the new path
            // records the file instead.
            if (trackedFileInfo is null)
            {
                Logger.Log(LogType.Debug, null, null, null, "No object info found at the old path, handling as a create just in case: '{OldPath}'->'{NewPath}'", moved.OldPath, moved.Path);
                //This case can happen sometimes with 3rd party software that writes files through a temp file (Adobe XD does this): 
                //1) Move the old file (that exists) to a temp file path (most likely in the same folder)
                //2) Move the temp file to the final destination <File.ToSave>.XD 
                var createdNotification = _fileSystemNotificationFactory.CreateCreatedFileSystemNotification(moved.Path, moved.Name, moved.FileId, moved.ProcessInfo);
                await OnFileSystemCreatedNotificationAsync(createdNotification).ConfigureAwait(false);
                return;
            }

            if (trackedFileInfo.IsFolder)
            {
                // If a placeholder can still be opened at the old path and carries the same file
                // id as the move's old id, the folder did not really leave and the move is a
                // no-op. The using block disposes that handle on every route out of this branch.
                using (var oldPlaceholder = _placeholderFactory.TryOpenPlaceholder(moved.OldPath))
                {
                    // Noop path
                    if (oldPlaceholder != null && oldPlaceholder.TryGetPlaceholderInfo(out var oldPlaceholderInfo) && oldPlaceholderInfo.FileId == moved.OldFileId)
                    {
                        Logger.Log(LogType.Debug, null, null, null, "noop Folder move detected.:  '{OldPath}'->'{NewPath}'", moved.OldPath, moved.Path);
                        // Work around: When moving a synced file in the same directory, we get PLACEHOLDER_INFO with "in_sync==0",
                        // and the file icon remains unsynced (cloud icon) inside the notification area where closing the file
                        // does not revert the icon to file. 
                        if (_dispatcher.CheckIfLocalItemIsUnchanged(ExecutionContext.Empty, moved.OldPath.ToFileSystemPath()))
                        {
                            Logger.Log(LogType.Debug, null, null, null, "Marking folder as in sync: '{OldPath}'", moved.OldPath);
                            // Set only when the dispatcher reports the local item unchanged, so a
                            // folder with pending local changes keeps its not-in-sync state.
                            oldPlaceholder.SetInSync(true);
                        }
                        return;
                    }

                    // Consider the folder move as part of standard subscription folder and hence insert it at the end of the move queue.
                    var oldPathSubscriptionFolderRelativePath = _dispatcher.GetSubscriptionFolderPath(new FolderPath(moved.OldPath));
                    var newPathSubscriptionFolderRelativePath = _dispatcher.GetSubscriptionFolderPath(new FolderPath(moved.Path));
                    if (oldPathSubscriptionFolderRelativePath is not null && newPathSubscriptionFolderRelativePath is not null &&
                        string.Equals(newPathSubscriptionFolderRelativePath, oldPathSubscriptionFolderRelativePath, StringComparison.OrdinalIgnoreCase))
                    {
                        // After queueing the move, the new path's placeholder is marked in sync
                        // only if the dispatcher reports it unchanged; a placeholder that cannot
                        // be opened is skipped.
                        _dispatcher.QueueMoveFolderTo(ExecutionContext.Empty, new FolderPath(moved.OldPath), new FolderPath(moved.Path));
                        SetPlaceholderInSyncIfUnchanged(moved.Path.ToFileSystemPath());
                        return;
                    }

                    // We send 2 notifications here because we're not only doing a move on our end,
                    // but we also require that CloudFilterApi true up the folder file contents first (see notes on `ImportDirectoryAsync`)
                    var createdNotification = _fileSystemNotificationFactory.CreateCreatedFileSystemNotification(moved.Path, moved.Name, moved.FileId, moved.ProcessInfo);
                    // The create runs first and, through QueueCreate, imports the folder's
                    // children before the old path's delete is queued, so the new tree is queued
                    // ahead of the removal of the old one.
                    await OnFileSystemCreatedNotificationAsync(createdNotification).ConfigureAwait(false);
                    var deleted = _fileSystemNotificationFactory.CreateDeletedFileSystemNotification(moved.OldPath, moved.OldName, moved.OldFileId, moved.Source, moved.ProcessInfo);
                    OnFileSystemDeletedNotification(deleted);
                }
            }
            else
            {
                // This checks the destination, not the source. If something is already tracked at
                // moved.Path, its delete is queued ahead of the move.
                if (_dispatcher.GetLocallyTrackedFileInfo(new FileSystemPath(moved.Path), out var _) is not null)
                {
                    //A file move to the same name.
                    _dispatcher.QueueDeleteFile(new FilePath(moved.Path));
                    Logger.Log(LogType.Info, "Target of file move already exists. Deleting prior to move: '" + moved.OldPath + "' -> '" + moved.Path + "'");
                }

                // A file move is always queued here, whatever was at the destination, followed by
                // the same conditional in-sync marking as a folder move.
                _dispatcher.QueueMoveFileTo(ExecutionContext.Empty, new FilePath(moved.OldPath), new FilePath(moved.Path));
                SetPlaceholderInSyncIfUnchanged(moved.Path.ToFileSystemPath());
            }
        }

        /// <summary>
        /// Marks the placeholder at path in sync only when the dispatcher says the local item has
        /// no changes. If the placeholder cannot be opened, nothing happens, and the using block
        /// releases the handle otherwise.
        /// </summary>
        private void SetPlaceholderInSyncIfUnchanged(FileSystemPath path)
        {
            if (_dispatcher.CheckIfLocalItemIsUnchanged(ExecutionContext.Empty, path))
            {
                using (var placeholder = _placeholderFactory.TryOpenPlaceholder(path))
                {
                    if (placeholder is null)
                        return;
                    placeholder.SetInSync(true);
                }
            }
        }

        /// <summary>
        /// A move end is ignored when it is not a descendant of the drive's workspace location, or
        /// when the sync filter says to avoid it. Only a true answer from AvoidSync counts, so a
        /// null answer means not avoided; for example, a workspace path with AvoidSync null gives
        /// false.
        /// </summary>
        private bool ShouldIgnoreMovePath(string path)
        {
            var workspaceFolder = _drive.GetWorkspaceLocation();
            if (!Directory.IsDescendentOf(path, workspaceFolder))
                return true;

            if (_syncFilter.AvoidSync(path.ToFileSystemPath()) == true)
                return true;
            return false;
        }

        /// <summary>
        /// Reacts to a modification. Filtered paths are skipped. An untracked file is converted to
        /// a placeholder and queued as a create, and an untracked folder is ignored. A tracked item
        /// that is not yet a placeholder is converted with its tracked file id, and tracked folders
        /// stop there. For a tracked file with a non-zero modified data size, the placeholder is
        /// either marked in sync (when the structured storage filter says so) or an update is
        /// queued under the long path. A status check is then queued for every tracked file.
        /// </summary>
        private async Task OnFileSystemModifiedNotificationAsync(IModifiedFileSystemNotification modified)
        {
            string path = modified.Path;

            var avoidSync = _syncFilter.AvoidSync(new FilePath(path));
            if (avoidSync == true)
                return;

            // Placeholder now exists and can be opened.
            try
            {
                using (var placeholder = _placeholderFactory.OpenPlaceholder(path))
                {
                    var placeholderAttributes = placeholder.GetPlaceholderAttributes();
                    // Check for placeholder state here and convert. In the use-case of sideloading dotnet assemblies, the state would default to Partial
                    var trackedFileSystemObjectInfo = _dispatcher.GetLocallyTrackedFileInfo(new FileSystemPath(path), out var longPath);
                    // A tracked item must come with its long path. This throws if the dispatcher
                    // returned tracked info without one, because longPath.Value is used later for
                    // the update.
                    if (trackedFileSystemObjectInfo is not null)
                        Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(longPath, nameof(longPath), nameof(OnFileSystemModifiedNotificationAsync));

                    bool isFile = !placeholderAttributes.HasFlag(PlaceholderAttributes.Directory);

                    if (trackedFileSystemObjectInfo is null)
                    {
                        // Convert to placeholder when notification arrives and placeholder is in inconsistent state and track queue create.
                        if (isFile)
                        {
                            // trackedFileSystemObjectInfo is null here, so the helper assigns a
                            // temporary id and queues a file create.
                            await ConvertToPlaceholderAndQueueCreate(placeholder, placeholderAttributes, trackedFileSystemObjectInfo, path, modified.Name);
                        }

                        // It was deleted without notification being processed, just exit.
                        return;
                    }

                    // Covers a tracked item that is not currently a placeholder; converting with
                    // the tracked file id links the local item back to its tracked record.
                    if (!placeholderAttributes.HasFlag(PlaceholderAttributes.Placeholder))
                    {
                        //Ensure that the placeholder is converted.
                        ConvertToPlaceholderOrSetIdentityForFileId(placeholder, trackedFileSystemObjectInfo.FileId, placeholderAttributes);
                    }

                    bool isFolder = placeholderAttributes.HasFlag(PlaceholderAttributes.Directory);
                    if (isFolder)
                    {
                        // With recursive delete, modified notifications are received for contents inside the modified directory
                        // after the directory is already marked as deleted. As modifying a directory makes no sense, we return.
                        return;
                    }

                    // If the placeholder info cannot be read, no update is queued, but the status
                    // check below still is.
                    if (placeholder.TryGetPlaceholderInfo(out var placeholderInfo))
                    {
                        // Only a non-zero count of modified bytes leads to an update or an in-sync
                        // mark; a zero count goes straight to the status check.
                        if (placeholderInfo.ModifiedDataSize != 0)
                        {
                            if (_structuredStorageApiChangeFilter.ShouldAvoidSync(modified))
                            {
                                placeholder.SetInSync(true);
                            }
                            else
                            {
                                // The update is queued under the tracked long path rather than the
                                // notification path.
                                var longFilePath = longPath.Value.ToFilePath();
                                _dispatcher.QueueUpdateFile(ExecutionContext.Empty, longFilePath);
                            }
                        }
                    }

                    _dispatcher.QueueCheckFileStatusAndDownloadOrFree(new FilePath(path));
                }
            }
            catch (CloudFileApiException ex) when (ex.Type == CloudFileApiExceptionType.FileNotFound || ex.Type == CloudFileApiExceptionType.NotACloudFile)
            {
                // A placeholder that vanished or is not a cloud file ends the handling quietly;
                // other CloudFileApiException types propagate to the caller.
                return;
            }
        }

        /// <summary>
        /// Queues the remote delete for a tracked item. Deletes raised by the application itself,
        /// and paths unknown to the local database, are ignored. A filtered path that is still
        /// tracked is deleted anyway, with only a log entry. A folder is deleted by its tracked
        /// long path, which must be present or this throws; a file is deleted by the notification
        /// path.
        /// </summary>
        private void OnFileSystemDeletedNotification(IDeletedFileSystemNotification deleted)
        {
            if (deleted.Source == NotificationSource.InAppCode)
            {
                return; //the app code has already handled this delete.
            }


            var trackedFileSystemObjectInfo = _dispatcher.GetLocallyTrackedFileInfo(new FileSystemPath(deleted.Path), out var longPath);
            if (trackedFileSystemObjectInfo is null)
            {
                // File is not in the local database
                return;
            }

            bool avoidSync = _syncFilter.AvoidSync(new FilePath(deleted.Path)) == true;
            if (avoidSync == true)
            {
                Logger.Log(LogType.Info, "{path} was filtered, but was found in the database. Proceeding with delete.", deleted.Path);
            }

            if (trackedFileSystemObjectInfo.IsFolder)
            {
                _dispatcher.QueueDeleteFolder(new FolderPath(Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(longPath, nameof(longPath), nameof(OnFileSystemDeletedNotification)).Value));
            }
            else
            {
                _dispatcher.QueueDeleteFile(new FilePath(deleted.Path));
            }
        }

        /// <summary>
        /// Used for filtered creates and for moves whose destination is ignored.
        /// </summary>
        private void SetFileAvailabilityStatusToExcluded(string filePath)
        {
            _placeholderFactory.TrySetPlaceholderPinStateToExcluded(filePath);
        }

        /// <summary>
        /// Handles a new file or folder. A filtered path gets an excluded pin state and nothing is
        /// queued. Otherwise the placeholder is opened, the tracking lookup decides whether the
        /// item is known, and the conversion helper assigns an identity and, for unknown items,
        /// queues a create. The tracked long path is preferred over the notification path when one
        /// exists. Vanished items and non-cloud files end the call without error.
        /// </summary>
        private async Task OnFileSystemCreatedNotificationAsync(ICreatedFileSystemNotification created)
        {
            var avoidSync = _syncFilter.AvoidSync(new FilePath(created.Path));
            if (avoidSync == true)
            {
                SetFileAvailabilityStatusToExcluded(created.Path);
                return;
            }

            // Placeholder now exists and can be opened.
            try
            {
                using (var placeholder = _placeholderFactory.OpenPlaceholder(created.Path))
                {
                    var placeholderAttributes = placeholder.GetPlaceholderAttributes();
                    var trackedFileSystemObjectInfo = _dispatcher.GetLocallyTrackedFileInfo(new FileSystemPath(created.Path), out var longPath);
                    var path = longPath is not null ? (string)longPath : created.Path;
                    await ConvertToPlaceholderAndQueueCreate(placeholder, placeholderAttributes, trackedFileSystemObjectInfo, path, created.Name);
                }
            }
            catch (CloudFileApiException ex) when (ex.Type == CloudFileApiExceptionType.FileNotFound || ex.Type == CloudFileApiExceptionType.NotACloudFile)
            {
            }
        }

        // Queues a create notification for each immediate child (file or directory) of a newly created directory.
        private async Task ImportDirectoryAsync(string path)
        {
            // Enumerates using the extended form of the path and turns each child back into a
            // normal path with GetNonExtendedPath before building its notification.
            foreach (var child in _placeholderFactory.EnumerateFileSystemEntries(path.GetExtendedPath()))
            {
                try
                {
                    var childPath = child.GetNonExtendedPath();
                    var childName = Path.GetFileName(childPath);
                    const long signpostSize = 0;

                    // Each child re-enters NotifyFilesystemChangedAsync as a create, so a child
                    // directory reaches QueueCreate and imports its own children, walking the
                    // whole tree depth-first. The third argument is the constant zero and the
                    // process info is null.
                    var createdNotification = _fileSystemNotificationFactory.CreateCreatedFileSystemNotification(childPath, childName, signpostSize, null);
                    await NotifyFilesystemChangedAsync(createdNotification).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is IOException || ex is SecurityException || ex is UnauthorizedAccessException)
                {
                    // An I/O, security or access error on one child is logged and the loop moves
                    // on to the next child; any other exception ends the import.
                    Logger.Log(LogType.Error, null, null, ex, "Failed to import file/directory item `{Path}`", child);
                }
            }
        }

        /// <summary>
        /// Gives a new or changed item a placeholder identity and, when the item is unknown, queues
        /// its create. An item that is already a placeholder and is tracked is left alone.
        /// Otherwise the identity is the tracked file id, or a new temporary id for an unknown
        /// item; HydratePlaceholderAsync later refuses to hydrate that temporary id. A tracked item
        /// stops once its identity is set.
        /// </summary>
        private async Task ConvertToPlaceholderAndQueueCreate(IPlaceholder placeholder, PlaceholderAttributes attributes, IFileSystemObjectInformation info, string path, string name)
        {
            if (attributes.HasFlag(PlaceholderAttributes.Placeholder) && info != null)
            {
                Logger.Log(LogType.Debug, "Ignoring create / update notification -- already a tracked placeholder: {File}", path);
                return;
            }

            //If we do not know about this file, `info` will be null and we need to generate a new tracked temporary id
            FileSystemId fileId = info?.FileId ?? FileSystemId.MakeTemporaryId();
            ConvertToPlaceholderOrSetIdentityForFileId(placeholder, fileId, attributes);

            //If `info` is not null it means we were aware of this file and have requested to create it, no need to notify the file system again
            if (info is not null)
            {
                return;
            }

            await QueueCreate(attributes, path, name, fileId);
        }

        /// <summary>
        /// Queues the create with the dispatcher. A directory is created under its parent folder
        /// with the given name, and then its children are imported; anything else is queued as a
        /// file at path. For example, path W\A\B with name B queues folder B under W\A.
        /// </summary>
        private async Task QueueCreate(PlaceholderAttributes attributes, string path, string name, FileSystemId fileId)
        {
            //Inform higher layers that a file needs to be created
            //Placeholder api doesn't support unknowns.  Everything is directory or file
            if (attributes.HasFlag(PlaceholderAttributes.Directory))
            {
                // The parent is taken from the extended form of the path and converted back,
                // matching how ImportDirectoryAsync builds child paths.
                var directoryName = Path.GetDirectoryName(path.GetExtendedPath()).GetNonExtendedPath();
                _dispatcher.QueueCreateFolder(ExecutionContext.Empty, new FolderPath(directoryName), new Common.Contracts.FileSystem.Common.FileSystemName(name), fileId);
                // Importing after the folder create is queued means the children's creates are
                // queued after their parent's.
                await ImportDirectoryAsync(path).ConfigureAwait(false);
            }
            else
            {
                var filePath = new FilePath(path);

                _dispatcher.QueueCreateFile(ExecutionContext.Empty, filePath, fileId);
            }
        }

        /// <summary>
        /// Wraps the file id in a PlaceholderIdentity and applies it, converting the item first if
        /// it is not yet a placeholder.
        /// </summary>
        private static void ConvertToPlaceholderOrSetIdentityForFileId(IPlaceholder placeholder, FileSystemId fileId, PlaceholderAttributes attributes)
        {
            IPlaceholderIdentity identity = GetPlaceholderIdentityForFileId(fileId);

            ConvertToPlaceholderOrSetIdentity(placeholder, attributes, identity);
        }

        /// <summary>
        /// An existing placeholder only has its identity replaced. Anything else is converted with
        /// the identity and explicitly not marked in sync, so it still counts as needing sync.
        /// </summary>
        private static void ConvertToPlaceholderOrSetIdentity(IPlaceholder placeholder, PlaceholderAttributes attributes, IPlaceholderIdentity placeholderIdentity)
        {
            if (attributes.HasFlag(PlaceholderAttributes.Placeholder))
            {
                placeholder.SetIdentity(placeholderIdentity);
            }
            else
            {
                // reset PARTIAL attribute to enable HydratePlaceholderAsync callback when application reads (in place) an unsynced placeholder file.
                placeholder.ConvertToPlaceholder(placeholderIdentity, markInSync: false);
            }
        }

        private static IPlaceholderIdentity GetPlaceholderIdentityForFileId(FileSystemId fileId)
        {
            return new PlaceholderIdentity(fileId);
        }

        /// <summary>
        /// Returns an empty list with the flag set to true for every folder enumeration request;
        /// the arguments are not used.
        /// </summary>
        public GetPlaceholdersResponse GetPlaceholders(IPlaceholderIdentity folderId, string path, string pattern)
        {
            //We create placeholders within CloudFilterApi only, the missing files will be present -- they are just placeholders.
            return new GetPlaceholdersResponse(Array.Empty<PlaceholderMetadata>(), true);
        }

        /// <summary>
        /// Turns the destination of a move into an ignored location back into an ordinary item. For
        /// a file, the lock status property is first set to unlocked. For a placeholder, a task is
        /// started that reopens the path and reverts it, and the wait flag decides whether this
        /// method awaits that task. A missing or non-cloud item ends the call quietly.
        /// </summary>
        private async Task UntrackFileAsync(string destinationPath, bool wait)
        {
            try
            {
                using (var placeholder = _placeholderFactory.OpenPlaceholder(destinationPath))
                {
                    var attributes = placeholder.GetPlaceholderAttributes();

                    if (!attributes.HasFlag(PlaceholderAttributes.Directory))
                    {
                        var filePath = new FilePath(destinationPath);
                        await _propertyManager.SetLockStatusPropertyAsync(filePath, FileLockInformation.UnlockedLockInformation).ConfigureAwait(false);
                    }
                    if (attributes.HasFlag(PlaceholderAttributes.Placeholder))
                    {

                        // The revert opens its own handle because the outer placeholder is
                        // disposed when the using block ends, which may happen before the task
                        // runs.
                        var task = Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                using (var lPlaceholder = _placeholderFactory.OpenPlaceholder(destinationPath))
                                {
                                    lPlaceholder.RevertPlaceholder();
                                }
                            }
                            catch (Exception ex) when (!ExceptionUtils.IsKnownProgrammingException(ex))
                            {
                                Logger.Log(LogType.Error, null, null, ex, "Cannot revert placeholder: {Path}", destinationPath);
                            }
                        });

                        if (wait)
                        {
                            await task.ConfigureAwait(false);
                        }
                    }
                }
            }
            catch (CloudFileApiException ex) when (ex.Type == CloudFileApiExceptionType.FileNotFound || ex.Type == CloudFileApiExceptionType.NotACloudFile)
            {
            }
        }

        /// <summary>
        /// Feeds the engine transfer descriptors that cover totalLength in buffer-sized steps,
        /// without reading any data source. With a 4096-byte buffer and totalLength 10000, it calls
        /// transfer with (offset 0, 4096 bytes, end 4096), (4096, 4096, 8192) and (8192, 1808,
        /// 10000). A zero length makes no calls and still returns Success; with sync disabled,
        /// OfflineMode is returned first.
        /// </summary>
        public HydratePlaceholderStatus HydratePlaceholderWithEmptyContent(byte[] buffer, long totalLength, Action<TransferData> transfer)
        {
            if (!_syncStatusEnabled.IsSyncEnabled())
            {
                return HydratePlaceholderStatus.OfflineMode;
            }
            //When "CanRequestHydration" = false in PlaceholderAttributes, CloudFilterAPI does not throw an error,
            //but returns CfHydratePlaceholder as success.  So we need to simulate pulling the data by pushing a byte[]
            //filled with 0. 
            var remainingBytes = totalLength;
            long offset = 0;

            while (remainingBytes > 0)
            {
                // The int cast is taken only when remainingBytes is no larger than buffer.Length,
                // so it cannot overflow even for files over 2 GB.
                var bytesToWrite = remainingBytes > buffer.Length ? buffer.Length : (int)remainingBytes;
                var endOffset = offset + bytesToWrite;

                var transferData = new TransferData(offset, bytesToWrite, endOffset, totalLength);
                transfer(transferData);

                offset += bytesToWrite;
                remainingBytes -= bytesToWrite;
            }

            return HydratePlaceholderStatus.Success;
        }

        // See: https://www.softwareverify.com/blog/sync_engine_internals_on-demand_files/ for more details about the method's flow
        // Attention: [CfHydratePlaceholder] "The write and the close actions must occur within a 60 second interval from the file open
        // operation before the request is canceled.", therefore the code was designed to have a just in time fetch from server only.
        public async Task<HydratePlaceholderStatus> HydratePlaceholderAsync(IPlaceholderIdentity fileId, string path, byte[] buffer, long totalLength, CancellationToken ct, Action<TransferData> transfer)
        {
            // Streams the remote file into the placeholder. With sync disabled it returns
            // OfflineMode. The identity bytes are deserialized into a FileSystemId, and temporary
            // ids are refused. The download and the reader run concurrently through a bounded
            // pipe, and the reader's status decides the result. DiskFull is reported and returned.
            // Other failures trigger a size repair that may turn the result into
            // PlaceholderResized. A Success may have its last-write-time aligned with the remote
            // file.
            if (!_syncStatusEnabled.IsSyncEnabled())
            {
                return HydratePlaceholderStatus.OfflineMode;
            }

            using (Logger.CreatePerformanceLog(LogType.Debug, null, null, "HydratePlaceholderAsync - `{Path}`", path))
            {
                FileSystemId fileSystemId = FileSystemId.Deserialize(fileId.ToByteArray());
                if (fileSystemId.IsTemporaryId)
                {
                    // File is a placeholder for a file that is not in the system yet (stored in a directory or like tmp_xd_##.xd)
                    Logger.Log(LogType.Fatal, "Cannot hydrate a temporary placeholder with temporary id '{TempId}' and path '{Path}'", fileSystemId.UniqueId, path);

                    return HydratePlaceholderStatus.ErrorCannotHydrateTemporaryPlaceholder;
                }

                var filePath = path.ToFilePath();
                // Validation runs before any pipe or download is created, so a throw here leaves
                // nothing to clean up.
                _fileSystemIdMethods.ThrowIfInvalidMetaData(fileSystemId, filePath);

                var maxPipeSizeBytes = _engineCallbackSettings.GetDownloadPipeSize();
                // The writer pauses once unread data reaches the configured size and resumes when
                // it falls to half. For example, a setting of 4 MiB pauses at 4 MiB unread and
                // resumes at 2 MiB, bounding memory while the engine consumes chunks.
                var pipeOptions = new PipeOptions(pauseWriterThreshold: maxPipeSizeBytes, resumeWriterThreshold: maxPipeSizeBytes / 2);
                var pipe = _cloudFilterApiFactory.CreatePipe(pipeOptions);
                // The download is started before the reader and is not awaited on its own; both
                // tasks are awaited together below.
                var downloadTask = DownloadToPipeAsync(filePath, fileSystemId, pipe.Writer, ct);

                var readFromPipeTask = ReadFromPipeAsync(filePath, fileSystemId, buffer, totalLength, transfer, pipe.Reader, ct);

                // WhenAll faults only when a task throws. The reader turns non-programming
                // exceptions into a status, and the writer rethrows only programming exceptions,
                // so a fault here comes from a programming exception on either side.
                await Task.WhenAll(downloadTask, readFromPipeTask).ConfigureAwait(false);

                // Reading Result does not block, because WhenAll has already completed.
                var hydrationStatusResult = readFromPipeTask.Result;
                if (hydrationStatusResult == HydratePlaceholderStatus.DiskFull)
                {
                    Logger.Log(LogType.Error, "Hydration of '{Path}' failed because the local disk is full.", path);
                    _insufficientDiskSpaceReporter.ReportInsufficientDiskSpace(path);
                    return hydrationStatusResult;
                }

                // Every non-success status other than DiskFull, including Cancelled, leads to a
                // repair attempt from the locally tracked size; failures of that attempt are only
                // logged.
                if (hydrationStatusResult != HydratePlaceholderStatus.Success)
                {
                    bool resized = false;
                    try
                    {
                        resized = await TryFixPlaceholderSize(path).ConfigureAwait(false);
                    }
                    catch (Exception ex) when (!ExceptionUtils.IsKnownProgrammingException(ex))
                    {
                        Logger.Log(LogType.Info, null, null, ex, "Failed to reconcile placeholder size for {Path}", path);
                    }

                    if (resized)
                    {
                        hydrationStatusResult = HydratePlaceholderStatus.PlaceholderResized;
                    }
                }

                // When the engine setting ClearInSyncOnFileModify is enabled, align the hydrated placeholder's
                // last-write-time with the remote file.
                if (hydrationStatusResult == HydratePlaceholderStatus.Success && _engineCallbackSettings.ClearInSyncOnFileModify)
                {
                    // Runs only after a fully successful hydration and only when the setting is
                    // on. Failures to open or update the placeholder are logged at debug and leave
                    // the returned status unchanged.
                    await TryAlignPlaceholderLastWriteTimeToRemoteAsync(path, totalLength, fileSystemId).ConfigureAwait(false);
                }

                return hydrationStatusResult;
            }
        }

        /// <summary>
        /// Copies the remote file's timestamps onto a freshly hydrated placeholder. It stops when
        /// the remote info is missing or not a file, when the placeholder cannot be opened, or when
        /// no identity can be read. The metadata uses the hydrated length and the placeholder's
        /// current identity, and only the last-write-time update option is passed.
        /// </summary>
        private async Task TryAlignPlaceholderLastWriteTimeToRemoteAsync(string path, long hydratedLength, FileSystemId hydratedId)
        {
            var remoteInfo = _dispatcher.GetRemoteTrackedFileInfo(path.ToFilePath().Value.ToFileSystemPath(), hydratedId);
            if (remoteInfo?.IsFile != true)
                return;

            var placeholder = TryOpenPlaceholderForAlignment(path);
            if (placeholder is null)
                return;

            using (placeholder)
            {
                if (!placeholder.TryGetFileIdentity(out var identityResult) || identityResult?.PlaceholderIdentity is null)
                    return;

                PlaceholderMetadata.File metadata = BuildAlignedMetadata(path, remoteInfo, hydratedLength, identityResult.PlaceholderIdentity);
                await TryWriteAlignedMetadataAsync(placeholder, metadata, path).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns null instead of throwing for any CloudFileApiException, so the caller can skip
        /// alignment; the caller disposes the returned handle.
        /// </summary>
        private IPlaceholder TryOpenPlaceholderForAlignment(string path)
        {
            try
            {
                return _placeholderFactory.OpenPlaceholder(path);
            }
            catch (CloudFileApiException ex)
            {
                Logger.Log(LogType.Debug, null, null, ex, "Failed to open placeholder while aligning last-write-time for {Path}", path);
                return null;
            }
        }

        /// <summary>
        /// Creation time comes from the remote record, and the last-write, last-access and change
        /// times all take the remote modified time.
        /// </summary>
        private static PlaceholderMetadata.File BuildAlignedMetadata(string path, IFileSystemObjectInformation remoteInfo, long hydratedLength, IPlaceholderIdentity identity)
        {
            var remoteLastWriteTime = remoteInfo.ModifiedAt;
            return new PlaceholderMetadata.File(Path.GetFileName(path))
            {
                Length = hydratedLength,
                CreationTime = remoteInfo.CreatedAt,
                LastWriteTime = remoteLastWriteTime,
                LastAccessTime = remoteLastWriteTime,
                ChangeTime = remoteLastWriteTime,
                Identity = identity
            };
        }

        /// <summary>
        /// A CloudFileApiException from the update is logged at debug and swallowed; other
        /// exceptions propagate to the caller.
        /// </summary>
        private async Task TryWriteAlignedMetadataAsync(IPlaceholder placeholder, IPlaceholderMetadata metadata, string path)
        {
            try
            {
                await placeholder.UpdatePlaceholder(metadata, UpdatePlaceholderOptions.LastWriteTime).ConfigureAwait(false);
            }
            catch (CloudFileApiException ex)
            {
                Logger.Log(LogType.Debug, null, null, ex, "Failed to update placeholder metadata while aligning last-write-time for {Path}", path);
            }
        }

        /// <summary>
        /// Rewrites the placeholder's metadata from the locally tracked record after a failed
        /// hydration: length from the tracked size, timestamps from the tracked dates, marked in
        /// sync, and the existing identity kept. It returns false when the item is untracked or its
        /// identity cannot be read, and true once the update with the last-write-time and blob
        /// options completes. Opening or updating may throw, and the caller logs that.
        /// </summary>
        private async Task<bool> TryFixPlaceholderSize(string path)
        {
            var filePath = path.ToFilePath();
            var trackedInfo = _dispatcher.GetLocallyTrackedFileInfo(filePath.Value.ToFileSystemPath());
            if (trackedInfo is null)
                return false;

            var expectedSize = trackedInfo.Size;
            using (var placeholder = _placeholderFactory.OpenPlaceholder(path))
            {
                PlaceholderMetadata.File metadata = new PlaceholderMetadata.File(Path.GetFileName(path))
                {
                    Length = expectedSize,
                    CreationTime = trackedInfo.CreatedAt,
                    LastWriteTime = trackedInfo.ModifiedAt,
                    LastAccessTime = trackedInfo.ModifiedAt,
                    ChangeTime = trackedInfo.ModifiedAt,
                    InSync = true,
                };

                if (placeholder.TryGetFileIdentity(out var context) && context != null)
                {
                    metadata.Identity = context.PlaceholderIdentity;
                }
                else
                {
                    return false;
                }

                await placeholder.UpdatePlaceholder(metadata, UpdatePlaceholderOptions.LastWriteTime | UpdatePlaceholderOptions.Blob).ConfigureAwait(false);
                return true;
            }
        }

        /// <summary>
        /// Writes the download into the pipe through a stream that is not left open, and completes
        /// the writer in every case. Any download exception is passed to CompleteAsync so the
        /// reader sees the failure. Non-programming exceptions stop here; programming exceptions
        /// are rethrown after the writer is completed.
        /// </summary>
        private async Task DownloadToPipeAsync(FilePath path, FileSystemId fileSystemId, IPipeWriter writer, CancellationToken ct)
        {
            Exception exception = null;
            try
            {
                try
                {
                    await _drive.DownloadAsync(ExecutionContext.Empty, path, fileSystemId, writer.AsStream(leaveOpen: false), ct).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // The failure is passed on through `writer.CompleteAsync(exception)` so the reader maps it to a CfApi status.
                    exception = ex;
                    if (ExceptionUtils.IsKnownProgrammingException(ex))
                    {
                        throw;
                    }
                }
            }
            finally
            {
                await writer.CompleteAsync(exception).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Copies pipe data into the engine buffer chunk by chunk and reports each chunk to
        /// transfer with its offsets; each read waits for a full buffer or the end of the data.
        /// With a 4096-byte buffer and 10000 bytes, it reports 4096 at 0, 4096 at 4096 and 1808 at
        /// 8192. It breaks on the next read, once the writer has completed and nothing is left.
        /// Bytes past totalLength are not reported and set GenericError, and a short total also
        /// gives GenericError. A writer exception surfaces here and is mapped by
        /// ExceptionToStatusCode.
        /// </summary>
        private async Task<HydratePlaceholderStatus> ReadFromPipeAsync(FilePath path, FileSystemId fileSystemId, byte[] buffer, long totalLength, Action<TransferData> transfer, IPipeReader reader, CancellationToken ct)
        {
            var result = HydratePlaceholderStatus.Success;
            Exception exception = null;

            long totalReadBytes = 0;
            try
            {
                try
                {
                    ReadResult readResult;
                    while (true)
                    {
                        readResult = await reader.ReadAtLeastAsync(buffer.Length, ct).ConfigureAwait(false);

                        ReadOnlySequence<byte> pipeBuffer = readResult.Buffer;

                        // bytesToRead is at most buffer.Length, so the int cast cannot overflow.
                        var bytesToRead = (int)Math.Min(buffer.Length, pipeBuffer.Length);

                        if (bytesToRead > 0)
                        {
                            var data = pipeBuffer.Slice(0, bytesToRead);
                            data.CopyTo(buffer.AsSpan(0, bytesToRead));

                            // Consumes only the copied bytes; anything beyond the buffer size
                            // stays in the pipe for the next pass.
                            reader.AdvanceTo(pipeBuffer.GetPosition(bytesToRead));

                            long offset = totalReadBytes;
                            totalReadBytes += bytesToRead;

                            // After an overrun, reading still continues until the writer finishes,
                            // but the GenericError result is kept.
                            if (totalReadBytes <= totalLength)
                            {
                                var transferData = new TransferData(offset, bytesToRead, totalReadBytes, totalLength);
                                transfer(transferData);
                            }
                            else
                            {
                                result = HydratePlaceholderStatus.GenericError;
                            }
                        }

                        // Process received chunks of data during multiple read cycles until all the data is read.
                        if (readResult.IsCompleted && pipeBuffer.IsEmpty)// we read all chunks pushed into pipe and download completed with success
                        {
                            break;
                        }
                    }


                    // A canceled read overrides any earlier status, including a GenericError from
                    // an overrun.
                    if (readResult.IsCanceled)
                    {
                        result = HydratePlaceholderStatus.Cancelled;
                    }

                    // Checked only when nothing else has failed; for example, 9000 bytes read for
                    // a 10000-byte file gives GenericError.
                    if (result == HydratePlaceholderStatus.Success &&
                        totalLength != totalReadBytes)
                    {
                        // The local physical file length is insonsistent with the remote file size, inform CfApi.
                        result = HydratePlaceholderStatus.GenericError;
                    }
                }
                catch (Exception ex) when (!ExceptionUtils.IsKnownProgrammingException(ex))
                {
                    exception = ex;

                    result = ExceptionToStatusCode(ex);

                    Logger.Log(LogType.Warning, null, null, ex, "Failed to download the file {Path} ({Urn})", path, fileSystemId.UniqueId.Value);
                }
            }
            finally
            {
                // The reader is completed on every path, carrying any caught exception, so the
                // writer side learns that nobody is reading any more.
                await reader.CompleteAsync(exception).ConfigureAwait(false);
            }

            return result;
        }

        /// <summary>
        /// Maps a download failure to a hydration status, with low disk space checked first. An
        /// ExpectedHttpException whose ErrorCode parses as an integer is read as either an HTTP
        /// status or a WebExceptionStatus value, depending on HttpErrorType. For example, ErrorCode
        /// '503' with the HTTP status type gives NetworkUnreachable, while '404' matches no case
        /// and falls to GenericError. An operation cancellation gives Cancelled. Everything else,
        /// including an HTTP exception whose code does not parse, gives GenericError.
        /// </summary>
        private static HydratePlaceholderStatus ExceptionToStatusCode(Exception ex)
        {
            //NOTE: There is a list of potential error codes that can be returned here: 
            //http://www.docjar.com/docs/api/java/net/HttpURLConnection.html 
            //The standard is listed out on page 13: https://tools.ietf.org/html/rfc2616

            if (ExceptionUtils.IsInsufficientDiskSpace(ex))
            {
                return HydratePlaceholderStatus.DiskFull;
            }
 
            if (ex is ExpectedHttpException httpException && int.TryParse(httpException.ErrorCode ?? string.Empty, out int statusCode))
            {
                if (httpException.HttpErrorType == HttpErrorType.HttpStatusCode)
                {
                    switch ((HttpStatusCode)statusCode)
                    {
                        case HttpStatusCode.Unauthorized: //401
                        case HttpStatusCode.Forbidden: //403
                        case HttpStatusCode.MethodNotAllowed: //405
                            return HydratePlaceholderStatus.AccessDenied;
                        case HttpStatusCode.ProxyAuthenticationRequired: //407
                            return HydratePlaceholderStatus.AuthenticationFailed;
                        case HttpStatusCode.RequestTimeout: //408
                        case HttpStatusCode.GatewayTimeout: //504
                            return HydratePlaceholderStatus.TimedOut;
                        case HttpStatusCode.BadGateway: //502
                        case HttpStatusCode.ServiceUnavailable: //503
                            return HydratePlaceholderStatus.NetworkUnreachable;
                    }
                }
                else if (httpException.HttpErrorType == HttpErrorType.WebExceptionStatus)
                {
                    switch ((WebExceptionStatus)statusCode)
                    {
                        case WebExceptionStatus.RequestCanceled: //6
                        case WebExceptionStatus.ConnectionClosed: //20
                            return HydratePlaceholderStatus.Cancelled;
                        case WebExceptionStatus.Timeout: //2
                        case WebExceptionStatus.KeepAliveFailure: //11
                            return HydratePlaceholderStatus.TimedOut;
                        case WebExceptionStatus.NameResolutionFailure: //1
                        case WebExceptionStatus.ConnectFailure: //3
                        case WebExceptionStatus.ReceiveFailure: //4
                        case WebExceptionStatus.SendFailure: // 5
                        case WebExceptionStatus.PipelineFailure: // 7
                        case WebExceptionStatus.TrustFailure: //12
                        case WebExceptionStatus.SecureChannelFailure: // 13
                        case WebExceptionStatus.ProxyNameResolutionFailure: //17
                            return HydratePlaceholderStatus.NetworkUnreachable;

                        case WebExceptionStatus.RequestProhibitedByCachePolicy: //16
                        case WebExceptionStatus.RequestProhibitedByProxy: // 18
                            return HydratePlaceholderStatus.AccessDenied;
                    }
                }
            }
            else if (ex is OperationCanceledException)
            {
                return HydratePlaceholderStatus.Cancelled;
            }

            return HydratePlaceholderStatus.GenericError;
        }

        /// <summary>
        /// Lets the sync engine veto a move before it happens. The dispatcher can refuse the source
        /// outright. Otherwise, a move whose two subscription folder paths are both known and
        /// differ, ignoring case, is refused and a desktop notification is shown. If either
        /// subscription path is null, the move is allowed.
        /// </summary>
        public bool ShouldMove(string oldPath, string newPath)
        {
            if (!_dispatcher.ShouldAllowMove(new FileSystemPath(oldPath)))
            {
                return false;
            }

            // Disallow tracked folders being moved out of their original subscription folders.
            // In the WindowsFileSystemProcessor.HandleModifiedEvent(), if a folder already exists in the database,
            // then IsCrossSubscriptionMove returns undecided & the default logic to updates it's parent folder is used which introduces problems.
            var oldPathSubscriptionFolderRelativePath = _dispatcher.GetSubscriptionFolderPath(new FolderPath(oldPath));
            var newPathSubscriptionFolderRelativePath = _dispatcher.GetSubscriptionFolderPath(new FolderPath(newPath));
            if (oldPathSubscriptionFolderRelativePath is not null && newPathSubscriptionFolderRelativePath is not null &&
                !string.Equals(newPathSubscriptionFolderRelativePath, oldPathSubscriptionFolderRelativePath, StringComparison.OrdinalIgnoreCase))
            {
                _notificationService.ShowNotification(DesktopNotificationType.FolderMoveOutErrorOnDesktop, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes file-open events straight to the mounted drive as a FilePath.
        /// </summary>
        public void OnFileOpened(string filePath)
        {
            _drive.OnFileOpened(new FilePath(filePath));
        }
    }
}
