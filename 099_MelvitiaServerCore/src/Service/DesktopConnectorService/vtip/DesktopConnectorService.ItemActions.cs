/*
 * Carries out item-level operations for the desktop connector: lock-status queries, deletes,
 * thumbnails, icons, uploads, folder creation, path lookups, clipboard setup, preparing items for
 * open and save, and clearing the pending task list. Most public entry points first ask
 * GetDriveFromId whether the item belongs to a mounted drive. If it does, they work directly on
 * drive-relative paths. If it does not, they fall back to a Legacy method, which converts the
 * ExecutionContext to a core context, resolves CoreItems and calls the data source provider found
 * through m_dataSourceManager. Shared state is the _facilities bundle (process manager, pending
 * tasks manager, workspace monitor), m_dataSourceManager, _logger and the _isInitialized flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.Eventing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Server.Core.Extensions;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Providers.Commands;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.Server.Core.WorkspaceMonitor;
using Melvitia.Server.WorkspaceMonitor;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using CoreCommandContext = Melvitia.Server.Core.Providers.CoreCommandContext;
using LogType = Autodesk.Common.Logging.LogType;
using FilePath = Autodesk.Common.IO.FilePath;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    sealed partial class DesktopConnectorService : IDesktopConnectorServiceInternal
    {
        /// <summary>
        /// Builds one LockStatus per requested item. ConvertIdsToPaths gives a path-to-ItemId map,
        /// so each path the drive answers for can be mapped back to the caller's ItemId. Locking is
        /// offered only when the item is NotLocked, and unlocking only when it is LockedByMe. The
        /// lock time is reported in local time, and each status carries an empty property array.
        /// </summary>
        private static LockStatusResponse GetLockStatus(IMountedDrive drive, IEnumerable<ItemId> itemIds)
        {
            var itemsToRequest = ConvertIdsToPaths(drive, itemIds);
            var objectInformation = drive.GetFileSystemExtendedInfos(itemsToRequest.Keys);
            // Every requested ID must come back with information; for example, three IDs answered
            // with only two infos makes the whole call throw rather than return a partial list.
            if (itemIds.Count() != objectInformation.Count())
            {
                throw new InvalidOperationException("Item IDs provided are not associated to valid items in the workspace");
            }

            var lockStatuses = new List<LockStatus>();
            foreach (var keyValuePair in objectInformation)
            {
                var itemPath = keyValuePair.Key;
                var fileSystemObjectInformation = keyValuePair.Value;
                var lockStatus = new LockStatus(itemsToRequest[itemPath],
                    ToVtipLockState(fileSystemObjectInformation.FileLockInformation.LockStatus),
                    fileSystemObjectInformation.FileLockInformation.LockOwner,
                    fileSystemObjectInformation.FileLockInformation.LockTime.LocalDateTime,
                    (fileSystemObjectInformation.FileLockInformation.LockStatus ==
                     Common.Contracts.FileSystem.Common.FileLockStatus.NotLocked)
                        ? FeatureAvailability.Enabled
                        : FeatureAvailability.Disabled,
                    (fileSystemObjectInformation.FileLockInformation.LockStatus ==
                     Common.Contracts.FileSystem.Common.FileLockStatus.LockedByMe)
                        ? FeatureAvailability.Enabled
                        : FeatureAvailability.Disabled,
                    Enumerable.Empty<KeyValueProperty>().ToArray());
                lockStatuses.Add(lockStatus);
            }

            return new LockStatusResponse(lockStatuses.ToArray());
        }

        /// <summary>
        /// Translates the file system lock status into the vtip LockState one-to-one; any value
        /// outside the five listed cases throws ArgumentOutOfRangeException.
        /// </summary>
        private static LockState ToVtipLockState(Melvitia.Common.Contracts.FileSystem.Common.FileLockStatus fileLockStatus) =>
            fileLockStatus switch
            {
                Common.Contracts.FileSystem.Common.FileLockStatus.LockedByOther => LockState.LockedByOther,
                Common.Contracts.FileSystem.Common.FileLockStatus.LockedByMe => LockState.LockedByMe,
                Common.Contracts.FileSystem.Common.FileLockStatus.Unknown => LockState.Unknown,
                Common.Contracts.FileSystem.Common.FileLockStatus.NotLocked => LockState.NotLocked,
                Common.Contracts.FileSystem.Common.FileLockStatus.LockingNotSupported => LockState.LockingNotSupported,
                _ => throw new ArgumentOutOfRangeException("fileLockStatus"),
            };

        /// <summary>
        /// Deletes a batch of items and reports what was removed. An empty batch succeeds at once
        /// with nothing deleted. The drive is chosen from the first ID only, so the rest are
        /// treated as living on that same drive. If the first ID is not on a mounted drive, the
        /// whole batch takes the legacy provider path.
        /// </summary>
        public CommandResult DeleteItems(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            Check.IsNotNull(itemIds, nameof(itemIds));
            if (!itemIds.Any())
            {
                return new CommandResult {Status = CommandStatus.Success};
            }
        
            var drive = GetDriveFromId(itemIds.First());
            if (drive is not null)
            {
                var itemsToDelete = ConvertIdsToPaths(drive, itemIds).Keys;
                drive.DeleteItems(itemsToDelete);

                // The deleted items are rebuilt from the drive ID and each path value, with the
                // path also used as the name and the current local time as the timestamp, because
                // the drive call returns nothing to describe them.
                var itemsDeleted = itemsToDelete.Select(p =>
                        new Item(drive.Settings.Id, p.Value, string.Empty, p.Value, false, DateTime.Now, false, false))
                    .ToArray();
                return new CommandResult
                {
                    Status = CommandStatus.Success,
                    ItemsDeleted = itemsDeleted
                };
            }

            return DeleteItemsLegacy(executionContext, itemIds);
        }

        /// <summary>
        /// Legacy delete through the data source provider. IDs that no longer resolve to a CoreItem
        /// are dropped silently. If none are left, the result asks for a full reload. Mixed data
        /// sources are rejected with an exception. The delete then runs only if CoreOperationFilter
        /// allows every item.
        /// </summary>
        private CommandResult DeleteItemsLegacy(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            var coreContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);
            var coreItems = itemIds.Select(x => CoreItemFromId(coreContext, x)).WhereNotNull().ToArray();

            if (coreItems.Length == 0)
            {
                // The expectation is that this is an off chance scenario where in the interval between the commands are executed we end up with odd items 
                // Returning a failure after fullreload is inline with our current understanding for this scenario.
                return new CommandResult { Status = CommandStatus.Failure, IsFullReloadRequired = true };
            }

            var dsId = coreItems[0].DataSourceId;
            // The data source of the first item decides the provider, so any item from another
            // source would otherwise be deleted through the wrong provider.
            if (Array.Exists(coreItems, x => x.DataSourceId != dsId))
            {
                throw new InvalidOperationException("All provided item Ids should be from the same data source.");
            }

            var provider = m_dataSourceManager.ProviderById(dsId);
            var deniedItems = coreItems.Where(i =>
                !CoreOperationFilter.ShouldAllowOperation(
                    _facilities.PendingTasksManager, MelvitiaWorkspaceMonitor, (string) i.RelativePath,
                    i.IsContainer, provider)).ToList();
            // A single denied item cancels the entire delete; the name and relative path of each
            // denied item are logged as metrics before Failure is returned.
            if (deniedItems.Count != 0)
            {
                var metrics = new List<KeyValuePair<string, string>>();
                foreach (var item in deniedItems)
                {
                    metrics.Add(new KeyValuePair<string, string>(item.Name, item.RelativePath.Value));
                }

                _logger?.Log(LogType.Info, metrics, "DesktopConnectorService denying delete on item(s) due to CoreOperationFilter.");
                return new CommandResult { Status = CommandStatus.Failure };
            }

            var commandContext = new CoreCommandContext(coreItems, null,
                coreContext.ParentWindowHandle, null, false,
                false);
            CoreCommandResult commandResult;
            // With a parent window, the delete runs on a background task while the progress
            // monitor shows a modal job. The monitor's cancellation token is passed in so the user
            // can cancel. Reading deleteTask.Result then blocks until the delete finishes and
            // rethrows any failure wrapped in an AggregateException. Without a window, the delete
            // runs inline with no cancellation.
            if (coreContext.ParentWindowHandle != IntPtr.Zero)
            {
                // The using declaration keeps the progress monitor alive until the end of this
                // block, after the task result has been read.
                using var progressMonitor = new CoreProvider.CoreProgressMonitor(coreContext, provider.Facilities.JobReporter);
                var deleteTask = Task.Run(() => DeleteCommand.PerformDeleteWithoutPrompting(coreContext, provider, commandContext, progressMonitor.CancellationToken));
                var suppressCancelDialog = true;
                progressMonitor.StartModalJob(deleteTask, executionContext.ParentWindowHandle, provider, Melvitia.Server.Core.Properties.Resources.InteractiveHandlerDeletePromptMessage, Melvitia.Server.Core.Properties.Resources.InteractiveHandlerDeletePromptCaption, suppressCancelDialog);
                commandResult = deleteTask.Result;
            }
            else
            {
                commandResult = DeleteCommand.PerformDeleteWithoutPrompting(coreContext, provider, commandContext, default);
            }

            // Shell notifications are requested so that the desktop can refresh the views that
            // showed the deleted items.
            return ConvertProviderResultsToComandResult(executionContext, commandResult, null, provider, sendShellNotifications: true);
        }

        /// <summary>
        /// Items on a mounted drive only get an API compatibility log entry, and shouldBeLocked is
        /// not used for them; other items get a queued pending task that syncs first and then
        /// applies the lock state.
        /// </summary>
        public void QueueSyncAndSetLockStatus(ExecutionContext executionContext, ItemId targetItem, bool shouldBeLocked)
        {
            var drive = GetDriveFromId(targetItem);
            if (drive is not null)
            {
                QueueSyncAndSetLockStatus(drive);
            }
            else
            {
                QueueSyncAndSetLockStatusLegacy(executionContext, targetItem, shouldBeLocked);
            }
        }

        private void QueueSyncAndSetLockStatusLegacy(ExecutionContext executionContext, ItemId targetItem, bool shouldBeLocked)
        {
            var coreContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);
            // Throws if the item cannot be resolved, so no pending task is queued for an unknown
            // item.
            var coreItem = CoreItemFromIdOrThrow(coreContext, targetItem, "QueueSyncAndSetLockStatusLegacy");
            var syncQueuedTask = new SyncThenQueueSetLockStatusPendingTask(context: coreContext, this, _facilities.PendingTasksManager, dataSourceId: coreItem.DataSourceId, targetItem: coreItem, shouldBeLocked: shouldBeLocked);
            // The task is registered against the caller's parent window handle, so any UI it
            // raises can be parented to that window.
            _facilities.PendingTasksManager.AddPendingTask(executionContext.ParentWindowHandle, syncQueuedTask);
        }
        private void QueueSyncAndSetLockStatus(IMountedDrive drive)
        {
            LogApiCompatibilityMessage(drive, "QueuSyncAndSetLockStatus");
            return;
        }
        /// <summary>
        /// Stores the flag that other members of this partial class read; nothing here checks it.
        /// </summary>
        public void SetInitializationStatus(bool isInitialized)
        {
            _isInitialized = isInitialized;
        }

        /// <summary>
        /// Both capability checks look up the provider by data source ID and return its declared
        /// capability, while rename support is reported as true for every data source.
        /// </summary>
        public bool DoesProviderSupportThumbnails(ExecutionContext context, Guid dataSourceInstanceId)
        {
            var provider = m_dataSourceManager.ProviderById(dataSourceInstanceId);
            return provider.Capabilities.Thumbnails;
        }

        public bool DoesProviderSupportRename(ExecutionContext context, Guid dataSourceInstanceId)
        {
            return true;
        }
        
        public bool DoesProviderSupportDelete(ExecutionContext context, Guid dataSourceInstanceId)
        {
            var provider = m_dataSourceManager.ProviderById(dataSourceInstanceId);
            return provider.Capabilities.Delete;
        }

        /// <summary>
        /// Uses a fresh default ExecutionContext rather than a caller-supplied one, and throws if
        /// the item cannot be resolved to a CoreItem.
        /// </summary>
        public IconFile GetIcon(ItemId itemId)
        {
            var executionContext = new ExecutionContext();
            var coreItem = CoreItemFromIdOrThrow(executionContext, itemId, "GetIcon");
            return coreItem.ProviderItem.IconFile;

        }

        /// <summary>
        /// Mounted-drive items get their thumbnail from the drive's async API, blocked on
        /// synchronously; all other items go through the provider-based legacy path.
        /// </summary>
        public byte[] GetThumbnailBytes(ExecutionContext executionContext, ItemId itemId, int size)
        {
            var drive = GetDriveFromId(itemId);
            if (drive == null)
            {
                return GetThumbnailBytesLegacy(executionContext, itemId, size);
            }

            return GetThumbnailBytes(drive, itemId, size).GetSynchronousResult();
        }

        private static async Task<byte[]> GetThumbnailBytes(IMountedDrive drive, ItemId itemId, int size)
        {
            Check.IsNotNull(drive, nameof(drive));
            Check.IsNotNull(itemId, nameof(itemId));

            FilePath itemPath = itemId.ToFilePath(drive);
            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context, which the synchronous wait in GetThumbnailBytes is holding.
            return await drive.GetThumbnailAsync(itemPath, size, System.Threading.CancellationToken.None).ConfigureAwait(false);
        }

        public byte[] GetThumbnailBytesLegacy(ExecutionContext executionContext, ItemId itemId, int size)
        {
            Check.IsNotNull(itemId, nameof(itemId));
            var coreContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);
            // Resolving the item only serves to find its data source; an unknown item throws here
            // before any provider call.
            var dataSourceInstanceId = CoreItemFromIdOrThrow(coreContext, itemId, "GetThumbnailBytesLegacy").DataSourceId;

            return GetThumbnailBytesLegacy(executionContext, dataSourceInstanceId, itemId, size);
        }

        public byte[] GetThumbnailBytesLegacy(ExecutionContext context, Guid dataSourceInstanceId, ItemId itemId, int maximumSizeInPixels)
        {
            // The int size is cast to uint, so it is expected to be non-negative. The result is
            // null when there is no thumbnail object or the thumbnail holds no bytes.
            return GetThumbnailLegacy(context, dataSourceInstanceId, itemId, (uint) maximumSizeInPixels)
                ?.Bytes;
        }
        
        /// <summary>
        /// Looks up the provider first, then the item. An unresolved item yields an empty
        /// CoreThumbnail instead of an exception, so callers can treat a missing item and a missing
        /// thumbnail alike.
        /// </summary>
        public CoreThumbnail GetThumbnailLegacy(ExecutionContext context, Guid dataSourceInstanceId, ItemId itemId, uint maximumSizeInPixels)
        {
            var provider = m_dataSourceManager.ProviderById(dataSourceInstanceId);
            var item = CoreItemFromId(context, itemId);

            if (item == null)
            {
                return new CoreThumbnail(null);
            }

            var thumbnail = provider.GetThumbnail(context.ToCoreExecutionContext(_facilities.ProcessManager), item, maximumSizeInPixels);

            // If the thumbnail is smaller than 32 bytes it is likely invalid, so it is discarded.
            if (thumbnail.Bytes != null && thumbnail.Bytes.Length < 32)
            {
                // For example, a 20-byte result is replaced by an empty thumbnail, while a null
                // byte array is passed through unchanged.
                thumbnail = new CoreThumbnail(null);
            }

            return thumbnail;
        }

        /// <summary>
        /// Uploads through the provider named by dataSourceInstanceId, not necessarily the data
        /// source of the container. Child items and circular references are each wrapped as
        /// ReferencedItem with a newly generated GUID string as identifier. A null array for either
        /// stays null for the provider.
        /// </summary>
        public CommandResult Upload(
            ExecutionContext context,
            Guid dataSourceInstanceId,
            ItemId container,
            string path,
            ItemId[] children,
            ItemId[] circularReferencesToUploadedItem)
        {
            var coreExecutionContext = context.ToCoreExecutionContext(_facilities.ProcessManager);

            // The container must resolve to a CoreItem, otherwise this throws before any provider
            // work starts.
            var coreContainer = CoreItemFromIdOrThrow(context, container, "Upload");

            var provider = m_dataSourceManager.ProviderById(dataSourceInstanceId);
            AddInFramework.DataSourceProviders.HostViews.V1500.ReferencedItem[] childrenToUpload = null;
            AddInFramework.DataSourceProviders.HostViews.V1500.ReferencedItem[] circularReferencesToUploadedItemToUpload = null;
            if (children != null)
            {
                childrenToUpload = CoreItemsFromIds(context, children)
                    .Select(c => new AddInFramework.DataSourceProviders.HostViews.V1500.ReferencedItem(c.ProviderItem, Guid.NewGuid().ToString(null, CultureInfo.InvariantCulture), false))
                    .ToArray();
            }

            if (circularReferencesToUploadedItem != null)
            {
                circularReferencesToUploadedItemToUpload = CoreItemsFromIds(context, circularReferencesToUploadedItem)
                    .Select(c => new AddInFramework.DataSourceProviders.HostViews.V1500.ReferencedItem(c.ProviderItem, Guid.NewGuid().ToString(null, CultureInfo.InvariantCulture), false))
                    .ToArray();
            }

            var result = provider.Upload(coreExecutionContext, coreContainer, path, childrenToUpload,
                circularReferencesToUploadedItemToUpload, null);

            return ProviderResultToCommandResult(provider, result);
        }

        /// <summary>
        /// On a mounted drive, the folder is fetched or created relative to the parent folder,
        /// blocking on the async call. The returned Item combines the workspace location and
        /// relative path into an OS path. Download, refresh and has-children are always set true
        /// and read-only false, while the delete, move, rename and create rights come from the
        /// folder info.
        /// </summary>
        public Item GetOrCreateFolder(ExecutionContext executionContext, ItemId parentFolder, string path)
        {
            var drive = GetDriveFromId(parentFolder);
            if (drive != null)
            {
                var relativePathToParent = parentFolder.ToFolderRelativePath();
                var newFolderPath = path.ToFolderRelativePath();
                var folderInfo = drive.GetOrCreateFolderAsync(relativePathToParent, newFolderPath, System.Threading.CancellationToken.None).GetSynchronousResult();
                var workspacePath = drive.GetWorkspaceLocation();
                var itemId = drive.Settings.Id;

                string osPath = Path.Combine(workspacePath, folderInfo.RelativePath);
                var displayPath = folderInfo.RelativePath.Value;
                var displayName = folderInfo.Name.Value;
                var isFolder = true;
                // Only the date part is kept, so a folder modified at 14:30 is reported as
                // modified at midnight of that day.
                var modifiedDate = folderInfo.ModifiedAt.Date;
                var createDate = folderInfo.CreatedAt.Date;
                var readOnly = false;
                var canDelete = folderInfo.CanDelete;
                var canMove = folderInfo.CanMove;
                var canRename = folderInfo.CanRename;
                var canCreate = folderInfo.CanCreate;
                var canDownload = true;
                var hasChildren = true;
                var canRefresh = true;
                var propertyCopies = new List<ItemProperty>();
                // Property values are converted to strings with ToString, whatever their original
                // type.
                propertyCopies.AddRange(folderInfo.Properties.Select(kvp => new ItemProperty(kvp.Key, kvp.Value.ToString())));
                return new Item(itemId, displayPath, osPath, displayName, isFolder, modifiedDate,
                    createDate, readOnly, canDelete, canMove, canRename, canCreate, canDownload,
                    hasChildren, canRefresh, propertyCopies, null);
            }

            return GetOrCreateFolderLegacy(executionContext, parentFolder, path);
        }
        /// <summary>
        /// Legacy route: the new path is the parent's relative path joined with the requested path,
        /// and the provider either returns the existing folder or creates it. A null answer from
        /// the provider throws rather than returning an empty Item.
        /// </summary>
        public Item GetOrCreateFolderLegacy(ExecutionContext executionContext, ItemId parentFolder, string path)
        {
            var coreContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);
            var parentCoreFolder = CoreItemFromIdOrThrow(coreContext, parentFolder, "GetOrCreateFolderLegacy");

            var provider = m_dataSourceManager.ProviderById(parentCoreFolder.DataSourceId);

            string newPath = Path.Combine(parentCoreFolder.RelativePath, path);
            var coreFolder = provider.GetOrCreateFolder(coreContext, newPath);

            if (coreFolder == null)
            {
                throw new InvalidOperationException("Unable to get or create folder");
            }

            return ShellItemFromCoreItem(provider, coreFolder);
        }

        /// <summary>
        /// Returns an empty map for no paths without looking up the provider. Otherwise the
        /// provider's CoreItems are converted to shell Items and keyed by path using
        /// RelativePathEqualityComparer, so lookups follow that comparer's path equality rules.
        /// </summary>
        public IDictionary<string, Item> GetItemMapByPathsLegacy(CoreExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths)
        {
            if (!paths.Any())
            {
                return new Dictionary<string, Item>();
            }

            var provider = m_dataSourceManager.ProviderById(dataSourceInstanceId);

            var itemMap  = provider.GetItemsByPaths(executionContext, paths);
            
            return itemMap.ToDictionary(i => i.Key, i => ShellItemFromCoreItem(provider, i.Value), new RelativePathEqualityComparer());
        }

        public ICoreProvider GetProviderByWorkspaceFullPath(string fullPathInWorkspace)
        {
            return m_dataSourceManager.ProviderByFullPathToWorkspaceItem(fullPathInWorkspace);
        }
        
        /// <summary>
        /// A new ClipboardUtils bound to this service is created for every call, so no clipboard
        /// state is kept between calls.
        /// </summary>
        public ClipboardDataObject InitClipboard(ExecutionContext executionContext, IEnumerable<ItemId> selectionSet)
        {
            var clipboard = new ClipboardUtils(this);
            return clipboard.InitClipboard(executionContext, selectionSet);
        }


        /// <summary>
        /// Only downloadable non-container items are handed to the workspace monitor, which
        /// prepares the file through the item's provider.
        /// </summary>
        public void PrepareItemForOpen(ExecutionContext executionContext, CoreItem item)
        {
            if (!ShouldPrepareItem(item))
            {
                return;
            }

            var provider = GetProviderById(item.DataSourceId);
            _facilities.MelvitiaWorkspaceMonitor.PrepareFileForOpen(provider, item.RelativePath);
        }

        public void PrepareItemForOpen(ExecutionContext executionContext, IEnumerable<CoreItem> items)
        {
            // The array is materialized once so the filter runs a single time before the emptiness
            // check and the grouping.
            var itemsToPrepare = items.Where(ShouldPrepareItem).ToArray();
            if (!itemsToPrepare.Any())
            {
                return;
            }

            var monitor = _facilities.MelvitiaWorkspaceMonitor;

            // Items are grouped by data source so that each provider gets one call with all its
            // paths; for example, three files from source A and one from source B give two monitor
            // calls.
            foreach (var shellItemsGroupedByDataSourceKeypair in itemsToPrepare.GroupBy(i => i.DataSourceId))
            {
                var provider = GetProviderById(shellItemsGroupedByDataSourceKeypair.Key);

                var relativePaths = shellItemsGroupedByDataSourceKeypair.Select(g => g.RelativePath.Value);
                
                monitor.PrepareFileForOpen(provider, relativePaths);
            }
        }

        /// <summary>
        /// When the path resolves to a known item, the same filter as the other overloads applies.
        /// When it does not resolve, the path is sent straight to the monitor without the
        /// downloadable and container checks.
        /// </summary>
        public void PrepareItemForOpen(ExecutionContext executionContext, Guid dataSourceInstanceId, string relativePath)
        {
            var itemId = new ItemId(new MelvitiaId(dataSourceInstanceId, relativePath));
            var coreItem = CoreItemFromId(executionContext, itemId);
            if (coreItem != null)
            {
                PrepareItemForOpen(executionContext, coreItem);
                return;
            }
            
            var provider = GetProviderById(dataSourceInstanceId);
            _facilities.MelvitiaWorkspaceMonitor.PrepareFileForOpen(provider, relativePath);
        }

        private static bool ShouldPrepareItem(CoreItem item)
        {
            return item.IsDownloadable && !item.IsContainer;
        }

        /// <summary>
        /// Returns false when the parent folder cannot be resolved or does not allow creating
        /// items, and true otherwise.
        /// </summary>
        public bool PrepareItemForSave(ExecutionContext executionContext, ItemId parentFolderId, string fileName)
        {
            var item = CoreItemFromId(executionContext, parentFolderId);
            if (item == null)
            {
                return false;
            }

            if (!item.MainItem.CanCreate)
            {
                // The read-only message is shown on a background task, so this method returns
                // false without waiting for the user to close the dialog.
                Task.Run(() =>
                {
                    InteractiveHandler.ShowMessage(executionContext.ParentWindowHandle, null, Melvitia.Server.Core.Properties.Resources.SaveToReadOnlyFolderError, false, IconOption.Information);
                });
                return false;
            }
            return true;
        }

        public void ClearPUL(ExecutionContext executionContext)
        {
            // The pending tasks are copied to an array first, so removing them does not change the
            // collection being enumerated.
            foreach (var pendingTask in _facilities.PendingTasksManager.AllPendingTasks().ToArray())
            {
                _facilities.PendingTasksManager.RemovePendingTask(pendingTask);
            }

            ////Once PUL is cleared a Full reload will trigger hence the monitor needs to clear its state. 
            _facilities.MelvitiaWorkspaceMonitor.WorkspaceMonitor.ClearMonitoredData(); 
        }
    }
}
