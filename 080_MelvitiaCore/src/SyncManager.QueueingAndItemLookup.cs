/*
 * Turns local file-system changes (file update, folder create, delete and move) into sync-store
 * operations for the subscription that owns each path, and looks items up by permanent id, server
 * id or file-system id. Each Queue method maps the path to a subscription and a relative path,
 * records the change through that subscription's SyncStoreAccess, then calls
 * TriggerRefreshJobs(true). Deletes are recorded in the subscription's DeleteTracker so that
 * QueueCreateFolder can undelete the same object instead of adding a new one. Moves that leave the
 * root become deletes, and moves between subscriptions become a delete plus a create that carries
 * the source's shared id. The permanent-id lookups go through GetLocallyTrackedFileExtendedInfo,
 * while the server-id and file-system-id lookups query each store directly and return the first
 * hit.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Notifications;
using Melvitia.Core.Utils;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Notifications;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.Notifications;
using Melvitia.Common.Utilities.ExtensionMethods;
using MediatR;
using SyncEngine;
using SyncEngine.Exceptions;
using SyncEngine.Model;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Core
{
    /// <summary>
    /// Implements ISyncManager.
    /// </summary>
    internal sealed partial class SyncManager : ISyncManager
    {
        /// <summary>
        /// Records a local content change: the store gets the file's current length and last write
        /// time, refresh jobs are triggered, and FileUpdatedLocally is raised.
        /// </summary>
        public void QueueUpdateFile(ExecutionContext executionContext, FilePath filePath)
        {
            // Read first so that a path that no longer exists throws before the sync store is
            // touched.
            var fileInfo = GetFileInfoOrThrow(filePath);

            var (relativePath, subscriptionInfo) = GetSubscriptionInfoAndRelativePath(filePath);

            subscriptionInfo.SyncStoreAccess.UpdateLocalFile(
                executionContext,
                new FileRelativePath(relativePath),
                fileInfo.Length,
                fileInfo.LastWriteTimeUtc);
            TriggerRefreshJobs(true);
            // The event carries 0L for its numeric argument, not fileInfo.Length.
            FileUpdatedLocally?.Invoke(this, new FileEventArgs(filePath, 0L));
        }

        /// <summary>
        /// Records a locally created folder. If a delete for the same path is still pending, it
        /// first tries to revive that sync object, so the folder keeps its earlier identity and is
        /// reported as already in sync. Otherwise it adds a new folder under the parent's relative
        /// path with the given fileId.
        /// </summary>
        public void QueueCreateFolder(
            ExecutionContext executionContext,
            FolderPath parentFolder,
            FileSystemName folderName,
            IFileSystemId fileId)
        {
            var folderPath = new FolderPath(Path.Combine(parentFolder, folderName));
            (RelativePath relativePath, ISubscriptionInfo subscriptionInfo) subscriptionInfo = GetSubscriptionInfoAndRelativePath(folderPath);
            // Directory info is read before the undelete attempt because the undelete callback
            // needs the folder's LastWriteTimeUtc, and a missing folder throws here before any
            // store change.
            IDirectoryInfo folderInfo = GetDirectoryInfoOrThrow(folderPath);

            ISyncFolder? undeletedFolder = HandleUndeleteForCreate<ISyncFolder>(
                subscriptionInfo.subscriptionInfo, folderPath,
                syncFolder => subscriptionInfo.subscriptionInfo.SyncStoreAccess.TryUndeleteLocalFolderAndUpdate(
                    new FolderRelativePath(subscriptionInfo.relativePath),
                    syncFolder,
                    folderInfo.LastWriteTimeUtc));

            // A non-null result means the pending delete was revived, so the folder is announced
            // as in sync with the id built from the revived object rather than being added again.
            if (undeletedFolder is not null)
            {
                IFileSystemId undeletedFolderFileSystemId = _fileSystemIdFactory.CreateFileSystemId(undeletedFolder);

                _fileSystemItemSyncedEventManager.SendEvent(
                    this,
                    folderPath,
                    undeletedFolderFileSystemId,
                    inSync: true);
            }
            else
            {
                (RelativePath targetFolderRelativePath, ISubscriptionInfo parentSubscriptionInfo) = GetSubscriptionInfoAndRelativePath(parentFolder);
                // The add is done against the parent's subscription and relative path, with
                // folderName as the new child's name.
                parentSubscriptionInfo.SyncStoreAccess.AddLocalFolder(
                    executionContext,
                    new FolderRelativePath(targetFolderRelativePath),
                    folderName,
                    fileId);
            }

            TriggerRefreshJobs(true);

            // Published in both branches, after the refresh jobs are triggered.
            _mediator.Publish(new LocalFolderCreated(parentFolder, folderName));
        }

        /// <summary>
        /// Returns the sync object recorded for a pending delete at path, but only if it is a
        /// TSyncObject and tryUndeleteFunc reports success. In every other case it returns null,
        /// and the caller creates a new item.
        /// </summary>
        private static TSyncObject? HandleUndeleteForCreate<TSyncObject>(ISubscriptionInfo subscriptionInfo, IFileSystemPath path, Func<TSyncObject, bool> tryUndeleteFunc)
            where TSyncObject : class, ISyncObject
        {
            IPendingDeleteTracker deleteTracker = subscriptionInfo.DeleteTracker;
            ISyncObject? pendingDelete = deleteTracker.TryGetPendingDelete(path);
            if (pendingDelete is null)
            {
                return null;
            }

            // The pending delete is dropped before the type check and the undelete attempt, so
            // even a failed or mismatched undelete leaves no record behind, and a second create at
            // the same path will not retry it.
            deleteTracker.UntrackPendingDelete(path);

            if (pendingDelete is not TSyncObject pendingDeleteSyncObject ||
                !tryUndeleteFunc(pendingDeleteSyncObject))
            {
                return null;
            }

            return pendingDeleteSyncObject;
        }

        /// <summary>
        /// Removes the file from the store. If the store returns the removed object, that object is
        /// remembered against the absolute path, so a later create at that path can be turned into
        /// an undelete.
        /// </summary>
        public void QueueDeleteFile(FilePath filePath)
        {
            var (relativePath, subscriptionInfo) = GetSubscriptionInfoAndRelativePath(filePath);

            ISyncFile? deletedFile = subscriptionInfo.SyncStoreAccess.DeleteLocalFile(new FileRelativePath(relativePath));
            // A null result means the store had nothing to delete, so nothing is tracked, but the
            // refresh is still triggered.
            if (deletedFile != null)
            {
                subscriptionInfo.DeleteTracker.TrackPendingDelete(filePath, deletedFile);
            }

            TriggerRefreshJobs(true);
        }

        /// <summary>
        /// Folder counterpart of QueueDeleteFile, with the same pending-delete tracking.
        /// </summary>
        public void QueueDeleteFolder(FolderPath folderPath)
        {
            var (relativePath, subscriptionInfo) = GetSubscriptionInfoAndRelativePath(folderPath);

            ISyncFolder? deletedFolder = subscriptionInfo.SyncStoreAccess.DeleteLocalFolder(
                new FolderRelativePath(relativePath));
            if (deletedFolder != null)
            {
                subscriptionInfo.DeleteTracker.TrackPendingDelete(folderPath, deletedFolder);
            }
            
            TriggerRefreshJobs(true);
        }

        /// <summary>
        /// A move whose target lies outside _rootFolderPath is queued as a delete of the source
        /// only. A move inside one subscription becomes a store move or rename. A move between two
        /// subscriptions becomes a delete in the source plus a create in the target.
        /// </summary>
        public void QueueMoveFileTo(
            ExecutionContext executionContext,
            FilePath sourceFilePath,
            FilePath targetFilePath)
        {
            if (!Autodesk.Common.IO.Directory.IsDescendentOf(targetFilePath, _rootFolderPath))
            {
                QueueDeleteFile(sourceFilePath);
                return;
            }

            var (targetRelativePath, targetSubscriptionInfo) = GetSubscriptionInfoAndRelativePath(targetFilePath);
            var (sourceRelativePath, sourceSubscriptionInfo) = GetSubscriptionInfoAndRelativePath(sourceFilePath);

            // Subscriptions are compared with ==, so the outcome depends on how the Subscription
            // type defines equality.
            if (targetSubscriptionInfo.Subscription == sourceSubscriptionInfo.Subscription)
            {
                targetSubscriptionInfo.SyncStoreAccess.MoveOrRenameLocalFile(
                    executionContext, new FileRelativePath(sourceRelativePath),
                    new FileRelativePath(targetRelativePath));
                // The target path is now occupied by the moved file, so any pending delete
                // recorded for that path is discarded and cannot later be revived by a create.
                targetSubscriptionInfo.DeleteTracker.UntrackPendingDelete(targetFilePath);
            }
            else
            {
                FileSystemId? sourceFileSystemId = sourceSubscriptionInfo.SyncStoreAccess
                    .FindSharedFileSystemId(new FileRelativePath(sourceRelativePath));

                // If the source is not found in its store, a temporary id is used so the create
                // can still proceed, and a warning is logged.
                if (sourceFileSystemId == null)
                {
                    sourceFileSystemId = FileSystemId.MakeTemporaryId();
                    _logger.Log(LogType.Warning, "Got move operation for sourceFilePath '{sourceFilePath}' to targetFilePath '{targetFilePath}' but that file did not exist in the sync store, used a temporary id '{TempId}'", sourceFilePath, targetFilePath, sourceFileSystemId);
                }

                // The source delete is queued before the target create; QueueMoveFolderTo uses the
                // opposite order.
                QueueDeleteFile(sourceFilePath);
                QueueCreateFile(executionContext, targetFilePath, sourceFileSystemId);

                _logger.Log(
                    LogType.Information,
                    $"Source and Target of file move are not from the same subscription. Changing to a Delete/Create: '{sourceFilePath}' -> '{targetFilePath}'");
            }

            TriggerRefreshJobs(true);
        }

        /// <summary>
        /// Same three cases as QueueMoveFileTo, applied to folders.
        /// </summary>
        public void QueueMoveFolderTo(
            ExecutionContext executionContext,
            FolderPath sourceFolderPath,
            FolderPath targetFolderPath)
        {
            if (!Autodesk.Common.IO.Directory.IsDescendentOf(targetFolderPath, _rootFolderPath))
            {
                QueueDeleteFolder(sourceFolderPath);
                return;
            }

            var (targetRelativePath, targetSubscriptionInfo) = GetSubscriptionInfoAndRelativePath(targetFolderPath);
            var (sourceRelativePath, sourceSubscriptionInfo) = GetSubscriptionInfoAndRelativePath(sourceFolderPath);

            if (targetSubscriptionInfo.Subscription == sourceSubscriptionInfo.Subscription)
            {
	            targetSubscriptionInfo.SyncStoreAccess.MoveOrRenameLocalFolder(
		            executionContext, new FolderRelativePath(sourceRelativePath),
		            new FolderRelativePath(targetRelativePath));
                targetSubscriptionInfo.DeleteTracker.UntrackPendingDelete(targetFolderPath);
            }
            else
            {
                FileSystemId? sourceFileSystemId = sourceSubscriptionInfo.SyncStoreAccess
                    .FindSharedFileSystemId(new FolderRelativePath(sourceRelativePath));

                if (sourceFileSystemId == null)
                {
                    sourceFileSystemId = FileSystemId.MakeTemporaryId();
                    _logger.Log(LogType.Warning, "Got move operation for sourceFolderPath '{sourceFolderPath}' to targetFolderPath '{targetFolderPath}' but that file did not exist in the sync store, used a temporary id '{TempId}'", sourceFolderPath, targetFolderPath, sourceFileSystemId);
                }

                // The target is known to lie under _rootFolderPath at this point, so its parent
                // directory exists as a path. The parent and the name are split apart to match
                // QueueCreateFolder's parameters.
                var directoryInfo = new DirectoryInfo(targetFolderPath);
                QueueCreateFolder(
                    executionContext, new FolderPath(directoryInfo.Parent.FullName),
                    new FileSystemName(directoryInfo.Name), sourceFileSystemId);

                // Here the create is queued before the source delete.
                QueueDeleteFolder(sourceFolderPath);
            }

            TriggerRefreshJobs(true);
        }

        /// <summary>
        /// Maps permanent ids to local object information. The remote file system first resolves
        /// them to file-system ids, and several permanent ids may share one unique id. Ids are
        /// deduplicated by unique id, grouped by project, resolved to local paths and then to
        /// information. Each result is then repeated for every permanent id that shares its unique
        /// id. Permanent ids with no local item are left out of the result.
        /// </summary>
        public async Task<IReadOnlyDictionary<string, IFileSystemObjectInformation>> GetItemsByPermanentIdsAsync(IEnumerable<string> ids, CancellationToken ct)
        {
            IReadOnlyDictionary<string, IFileSystemId> permIdToLocalFsId = await _remoteFileSystem.GetItemIdsByPermanentIdsAsync(ids, ct).ConfigureAwait(false);

            // Example: if "p1" and "p2" both resolve to unique id U, the lookup holds U → {p1,
            // p2}, and the single information found for U later yields two entries, p1 → info and
            // p2 → info.
            ILookup<string, string> uniqueIdToPermIds = permIdToLocalFsId.ToLookup(i => i.Value.UniqueId.Value, i => i.Key, StringComparer.Ordinal);

            // Keeps one entry per unique id so each item is resolved only once, then batches the
            // entries by owning project so that each batch is resolved against a single
            // subscription.
            List<FileSystemPath> paths = permIdToLocalFsId
                .GroupBy(item => item.Value.UniqueId.Value, StringComparer.Ordinal).Select(g => g.First())
                .GroupBy(item => _remoteFileSystem.GetProjectIdForItem(item.Value))
                .SelectMany(g => GetFileSystemPaths(g.Key, g.Select(item => item.Value)))
                .ToList();

            var response = GetFileSystemObjectInformationForPaths(paths)
                .SelectMany(info => uniqueIdToPermIds[info.FileId.UniqueId.Value].Select(permId => new KeyValuePair<string, IFileSystemObjectInformation>(permId, info)))
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value, StringComparer.Ordinal);

            return response;
        }

        private IEnumerable<IFileSystemObjectInformation> GetFileSystemObjectInformationForPaths(IEnumerable<FileSystemPath> paths)
        {
            return GetLocallyTrackedFileExtendedInfo(paths).Values;
        }

        /// <summary>
        /// Turns remote ids into absolute local paths within the subscription of the given project.
        /// If no subscription matches, it returns an empty list. The result is materialized with
        /// ToList.
        /// </summary>
        private IEnumerable<FileSystemPath> GetFileSystemPaths(ProjectId projectId, IEnumerable<IFileSystemId> remoteIds)
        {
            var targetSubscription = FindMatchingSubscriptionInfo(projectId);
            if (targetSubscription == null)
            {
                return Array.Empty<FileSystemPath>();
            }

            IFileSystemId? rootFolderId = targetSubscription.Subscription.FolderFileSystemId;

            // The subscription's own root folder has no entry to look up by id, so those ids get
            // an empty relative path and resolve to the subscription folder itself. All other ids
            // are looked up in the store.
            var groupsByRootFolder = remoteIds.ToLookup(x => x.HasSameIdentityAs(rootFolderId));

            IEnumerable<IFileSystemId> rootIds = groupsByRootFolder[true];
            IEnumerable<IFileSystemId> nonRootIds = groupsByRootFolder[false];

            IEnumerable<RelativePath> rootFolderRelativePaths =
                rootIds.Select(_ => new RelativePath(""));
            IEnumerable<RelativePath> nonRootRelativePaths = GetFileOrFolderRelativePaths(targetSubscription, nonRootIds);

            IEnumerable<FileSystemPath> fileSystemPaths = rootFolderRelativePaths
                .Concat(nonRootRelativePaths)
                .Select(p => CreateSubscriptionPath(targetSubscription, p));

            return fileSystemPaths.ToList();
        }

        private static IEnumerable<RelativePath> GetFileOrFolderRelativePaths(
            ISubscriptionInfo subscriptionInfo,
            IEnumerable<IFileSystemId> fileSystemIds)
        {
            // Ids the store cannot resolve come back as null paths and are dropped here, so the
            // output can be shorter than the input.
            return subscriptionInfo.SyncStoreAccess.FindRelativePathsById(fileSystemIds).Values
                .WhereNotNull();
        }

        private FileSystemPath CreateSubscriptionPath(ISubscriptionInfo subscriptionInfo, RelativePath relativePath)
        {
            var rootFolderPath = subscriptionInfo.Subscription.SubscriptionFolderPath;

            // The absolute path is built as the sync root, then the subscription folder, then the
            // item's relative path.
            return Path.Combine(_rootFolderPath, rootFolderPath, relativePath).ToFileSystemPath();
        }

        /// <summary>
        /// SingleOrDefault returns null when no subscription belongs to the project and throws
        /// InvalidOperationException when more than one does.
        /// </summary>
        private ISubscriptionInfo? FindMatchingSubscriptionInfo(ProjectId projectId)
        {
            return _subscriptionRootPathToSubscriptionInfo.Values.SingleOrDefault(s => IsMatchingProjectIdForSubscriptionInfo(s, projectId));
        }

        private bool IsMatchingProjectIdForSubscriptionInfo(ISubscriptionInfo subscriptionInfo,
            ProjectId projectId)
        {
            return GetProjectIdForSubscriptionInfo(subscriptionInfo) == projectId;
        }

        private ProjectId GetProjectIdForSubscriptionInfo(ISubscriptionInfo subscriptionInfo)
        {
            return _remoteFileSystem.GetProjectIdForItem(subscriptionInfo.Subscription.FolderFileSystemId);
        }

        /// <summary>
        /// Paths that GetLocallyTrackedFileExtendedInfo does not return get no entry. Each returned
        /// path is mapped to the permanent id of its FileId.
        /// </summary>
        public IReadOnlyDictionary<FileSystemPath, string> GetPermanentIdsForItems(
            IEnumerable<FileSystemPath> items)
        {
            var result = new Dictionary<FileSystemPath, string>();

            foreach (var itemsByPath in GetLocallyTrackedFileExtendedInfo(items))
            {
                result.Add(itemsByPath.Key,
	                _remoteFileSystem.GetPermanentIdForItem(itemsByPath.Value.FileId));
            }

            return result;
        }

        /// <summary>
        /// Searches the subscription stores one by one, in the order the dictionary enumerates
        /// them, for an object with the given server id. It returns the first information found, or
        /// null if no store has it.
        /// </summary>
        public IFileSystemObjectInformation? GetItemByServerId(string serverId)
        {
            var fileSystemIds = new[] { new FileSystemId(new SyncObjectId(serverId), string.Empty) };

            // Despite its name, the loop variable is each subscription's ISyncStoreAccess.
            foreach (var subscriptionInfo in _subscriptionRootPathToSubscriptionInfo.Values.Select(s => s.SyncStoreAccess))
            {
                IEnumerable<RelativePath> relativePaths =
                subscriptionInfo.FindRelativePathsById(fileSystemIds).Values.WhereNotNull();
                var objectInformation =
                    subscriptionInfo.GetFileSystemObjectsInformation(relativePaths).Values.FirstOrDefault();

                if (objectInformation != null)
                {
                    return objectInformation;
                }
            }

            return null;
        }
        /// <summary>
        /// Returns the first local item found for fileSystemId across the subscription stores, or
        /// null. A store that is shutting down counts as a miss, and the search moves on to the
        /// next store.
        /// </summary>
        public IFileSystemObjectInformation? GetLocalItemByFileSystemId(FileSystemId fileSystemId)
        {
            foreach (var subscriptionInfo in _subscriptionRootPathToSubscriptionInfo.Values.Select(s => s.SyncStoreAccess))
            {
                IFileSystemObjectInformation? result = TryGetLocalItemFromStore(subscriptionInfo, fileSystemId);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks the id up under a store read lock that is held until the try block exits. It
        /// returns null if the id has no local relative path.
        /// </summary>
        private IFileSystemObjectInformation? TryGetLocalItemFromStore(ISyncStoreAccess syncStoreAccess,
            FileSystemId fileSystemId)
        {
            try
            {
                using ISyncStoreReader storeReader = syncStoreAccess.Store.LockStoreForRead();

                // The lookup result is keyed by UniqueId, so the id's UniqueId is what is matched.
                if (!syncStoreAccess
                    .FindLocalRelativePathsById(new[] { fileSystemId }, storeReader)
                    .TryGetValue(fileSystemId.UniqueId, out RelativePath? relativePath))
                {
                    return null;
                }

                var objectInformation =
                    syncStoreAccess.GetFileSystemObjectsInformation(new[] { relativePath }).Values.FirstOrDefault();
                return objectInformation;
            }
            catch (DatabaseShutdownException dbe)
            {
                // A store that shuts down during the lookup is logged and treated as not found, so
                // the calling loop continues with the next store instead of failing.
                _logger.Log(LogType.Warning, dbe, "Sync store shut down while resolving FileSystemId '{UniqueId}'",
                    fileSystemId.UniqueId.Value);
                return null;
            }
        }
    }
}
