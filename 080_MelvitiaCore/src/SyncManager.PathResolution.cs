/*
 * Maps absolute paths under the root folder to a subscription and a path relative to that
 * subscription, then uses the match to query or update that subscription's sync store and the
 * remote file system. Full paths become root-relative paths first, and those are matched against
 * the keys of _subscriptionRootPathToSubscriptionInfo. The throwing lookups wrap the Try lookups,
 * which return null instead. Referenced-item queries, remote folder creation, app handler URIs and
 * workspace scans all start from this lookup. The _workspaceScanTask field records the current
 * scan so that a new one is refused while it is still running.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Melvitia.LongPath;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Core.SyncScheduler;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;

namespace Melvitia.Core
{
    internal sealed partial class SyncManager : ISyncManager, ISyncManagerPausedProvider, ISyncManagerEvents, IDisposable, ISyncLocalActions, ISyncManagerTriggers, ISyncManagerServicesForJobRefresher, IVirtualFileSystemDispatcher
    {
        /// <summary>
        /// Returns an empty array when the file has no entry in its subscription's sync store.
        /// Otherwise it asks the remote for the items the file references and resolves their ids to
        /// paths and store entries with two batch lookups instead of one per item. Resolving
        /// filePath to a subscription throws SubscriptionNotFoundException when no subscription
        /// root contains it.
        /// </summary>
        public async Task<IEnumerable<IReferencedItemInfoResult>> GetReferencedItemsAsync(FilePath filePath, CancellationToken ct)
        {
            var subscriptionInfoAndRelativePath = GetSubscriptionInfoAndRelativePath(filePath);
            var syncStoreAccess = subscriptionInfoAndRelativePath.Item2.SyncStoreAccess;
            var fileSystemObjectInformation = syncStoreAccess.GetFileSystemObjectInformation(subscriptionInfoAndRelativePath.Item1);

            if (fileSystemObjectInformation == null)
            {
                return Array.Empty<IReferencedItemInfoResult>();
            }

            var referencedItems = await _remoteFileSystem.GetReferencedItemsAsync(fileSystemObjectInformation.FileId, ct).ConfigureAwait(false);

            // Referenced results whose Item is null are left out of the lookups, but they still
            // appear in the returned list, with a null path and null info.
            var fileSystemIds = referencedItems.Select(r => r.Item?.Id).WhereNotNull().ToList();
            var fileSystemIdToRelativePathMap = syncStoreAccess.FindRelativePathsById(fileSystemIds);

            // Ids the store could not map to a path come back with null values, and they are
            // dropped here so the info lookup only gets real paths.
            var relativePaths = fileSystemIdToRelativePathMap.Values.WhereNotNull().ToList();
            var pathToFileSystemObjectInfoMap = syncStoreAccess.GetFileSystemObjectsInformation(relativePaths);

            // ToList runs the projection now, while both lookup maps are in scope. Each remote
            // result gives exactly one entry, in the remote's order.
            return referencedItems.Select(r => 
            {
                var referencedItem = r.Item;
                var relativePath = default(RelativePath);
                // Info is null as soon as any step is missing. When the id maps to a path but that
                // path has no info, relativePath keeps the found path while info is null. When the
                // id lookup fails, TryGetValue resets relativePath to null.
                var fileSystemObjectInfo = referencedItem == null || !fileSystemIdToRelativePathMap.TryGetValue(referencedItem.Id, out relativePath) || relativePath == null || !pathToFileSystemObjectInfoMap.TryGetValue(relativePath, out var info) ? null : info;
                return _remoteFileSystemFactory.CreateReferencedItemInfoResult(r, subscriptionInfoAndRelativePath.Item1, relativePath, fileSystemObjectInfo);
            }).ToList();
        }

        /// <summary>
        /// Turns an opaque data string into a tracked item in three steps: the remote gives a file
        /// system id, a subscription is found whose folder is in the same project, and that
        /// subscription's store gives the path and info. Each failed step logs and returns null
        /// instead of throwing.
        /// </summary>
        public async Task<IFileSystemObjectInformation> GetItemFromDataAsync(string data, CancellationToken cancellationToken)
        {
            Check.IsNotNull(data, nameof(data));

            var fileSystemId = await _remoteFileSystem.GetItemFromDataAsync(data, cancellationToken).ConfigureAwait(false);

            if (fileSystemId == null)
            {
                _logger.Log(LogType.Warning, "Could not get file system id from remote file system");
                return null;
            }

            var projectId = _remoteFileSystem.GetProjectIdForItem(fileSystemId);
            // Takes the first subscription in dictionary enumeration order whose project matches.
            // IsMatchingProject calls the remote once for each subscription it checks.
            var subscription = _subscriptionRootPathToSubscriptionInfo.Values.FirstOrDefault(s => IsMatchingProject(s, projectId));

            if (subscription == null)
            {
                _logger.Log(LogType.Error, "Could not find a subscription for the project id {projectId}.", projectId);
                return null;
            }

            var syncStoreAccess = subscription.SyncStoreAccess;
            var relativePath = syncStoreAccess.FindRelativePathById(fileSystemId);

            if (relativePath == null)
            {
                _logger.Log(LogType.Error, "Could not find the relative path for the file system id {fileSystemId}.", fileSystemId);
                return null;
            }

            return syncStoreAccess.GetFileSystemObjectInformation(relativePath);
        }

        private bool IsMatchingProject(ISubscriptionInfo subscription, ProjectId projectId)
        {
            var subscriptionProjectId = _remoteFileSystem.GetProjectIdForItem(subscription.SyncStoreAccess.SubscriptionFolderId);
            return projectId == subscriptionProjectId;
        }

        /// <summary>
        /// Wraps the Try lookup and throws SubscriptionNotFoundException when no subscription root
        /// equals or contains the path.
        /// </summary>
        private (RelativePath filePathBucket, ISubscriptionInfo subscriptionInfo) GetSubscriptionInfoAndRelativePath(IRelativePath path)
        {
            var pathInfo = TryGetSubscriptionInfoAndRelativePath(path);

            if (pathInfo.HasValue)
            {
                return pathInfo.Value;
            }

            throw new SubscriptionNotFoundException($"Could not get subscription info for specified path.  The path is not rooted to any subscription: {path}");
        }

        private (RelativePath filePathBucket, ISubscriptionInfo subscriptionInfo) GetSubscriptionInfoAndRelativePath(FileSystemPath fullPath)
        {
            var path = GetPathRelativeToRoot(fullPath);
            return GetSubscriptionInfoAndRelativePath(path);
        }

        /// <summary>
        /// Scans every subscription root in turn and returns the first match. For root "Hub/Proj"
        /// and path "Hub/Proj/Docs/a.dwg", the prefix length is 8 + 1 = 9, so the result is
        /// "Docs/a.dwg". The cut assumes the separator is one character.
        /// </summary>
        private (RelativePath filePathBucket, ISubscriptionInfo subscriptionInfo)? TryGetSubscriptionInfoAndRelativePath(IRelativePath path)
        {
            foreach (var subscriptionRootPathToSubscription in _subscriptionRootPathToSubscriptionInfo)
            {
                if (path.Equals(subscriptionRootPathToSubscription.Key))
                {
                    // A path equal to the subscription root maps to the empty relative path, which
                    // stands for the subscription folder itself.
                    return (new RelativePath(string.Empty), subscriptionRootPathToSubscription.Value);
                }
                
                if (path.IsDescendentOf(subscriptionRootPathToSubscription.Key))
                {
                    var value = path.Value;
                    var mountPointLength = subscriptionRootPathToSubscription.Key.Value.Length + 1; // +1 to also remove separator character
                    var descendant = value.Remove(0, mountPointLength);
                    return (new RelativePath(descendant), subscriptionRootPathToSubscription.Value);
                }
            }

            return null;
        }

        /// <summary>
        /// Throws when the path is not inside any subscription.
        /// </summary>
        private ISubscriptionInfo GetSubscriptionInfo(FileSystemPath path)
        {
            return GetSubscriptionInfoAndRelativePath(path).Item2;
        }

        /// <summary>
        /// Returns null both when the path lies outside the root folder and when it lies inside the
        /// root but under no subscription.
        /// </summary>
        private (RelativePath filePathBucket, ISubscriptionInfo subscriptionInfo)? TryGetSubscriptionInfo(IFileSystemPath fullPath)
        {
            var path = TryGetPathRelativeToRoot(fullPath);
            if (path != null)
            {
                return TryGetSubscriptionInfoAndRelativePath(path);
            }
            return null;
        }

        /// <summary>
        /// First strips any extended-path prefix and tries the lookup. If that fails and
        /// LongPathHelper can produce a long form of the path, it retries with that form.
        /// longFilePath is the input path after the first attempt succeeds. It is the converted
        /// path whenever a conversion happened, even if the second lookup also fails. Otherwise it
        /// stays null.
        /// </summary>
        private (RelativePath filePathBucket, ISubscriptionInfo subscriptionInfo)? TryGetSubscriptionInfo(FileSystemPath filePath, out FileSystemPath longFilePath)
        {
            longFilePath = null;
            if (filePath.IsExtendedPath())
            {
                _logger.Log(LogType.Debug, "File path {FilePath} was provided as an extended path", filePath.Value);
            }
            var subscriptionInfo = TryGetSubscriptionInfo(filePath.GetNonExtendedFileSystemPath());
            
            if (subscriptionInfo != null)
            {
                longFilePath = filePath;
                return subscriptionInfo;
            }

            _logger.Log(LogType.Warning, "File path {FilePath} was not rooted in a subscription, will attempt to convert to a long path", filePath.Value);
            if (LongPathHelper.TryGetLongPath(filePath.Value, out var longPath))
            {
                longFilePath = new FileSystemPath(longPath.GetNonNullOrThrow(nameof(longPath), nameof(TryGetSubscriptionInfo)));
                subscriptionInfo = TryGetSubscriptionInfo(longFilePath);
            }

            return subscriptionInfo;
        }

        private RelativePath GetPathRelativeToRoot(FileSystemPath path)
        {
            // Unlike TryGetPathRelativeToRoot, this has no null case, so callers use it when the
            // path is expected to be under the root.
            return new RelativePath(Autodesk.Common.IO.Directory.RelativePathFromFullPath(_rootFolderPath, path));
        }

        private RelativePath TryGetPathRelativeToRoot(IFileSystemPath path)
        {
            // A null from the library means the path is not under _rootFolderPath, and that is
            // passed on as a null RelativePath.
            var relativePath = Autodesk.Common.IO.Directory.TryGetRelativePathFromFullPath(_rootFolderPath, path.Value);
            return relativePath == null ? null : new RelativePath(relativePath);
        }

        /// <summary>
        /// Groups paths by the subscription that contains them and pairs each path with its
        /// subscription-relative form. Lists keep the input order, and duplicate inputs are added
        /// twice. Paths under no subscription go only to nonSubscriptionPaths.
        /// </summary>
        private IDictionary<ISubscriptionInfo, List<Tuple<FileSystemPath, RelativePath>>> BucketFilePathsBySubscription(IEnumerable<FileSystemPath> filePaths, out IList<FileSystemPath> nonSubscriptionPaths)
        {
            nonSubscriptionPaths = new List<FileSystemPath>();
            var result = new Dictionary<ISubscriptionInfo, List<Tuple<FileSystemPath, RelativePath>>>();

            foreach (var filePath in filePaths)
            {
                var subscription = TryGetSubscriptionInfo(filePath);
                if (subscription == null)
                {
                    nonSubscriptionPaths.Add(filePath);
                    continue;
                }

                if (!result.TryGetValue(subscription.Value.Item2, out var list))
                {
                    list = new List<Tuple<FileSystemPath, RelativePath>>();
                    result[subscription.Value.Item2] = list;
                }

                list.Add(new Tuple<FileSystemPath, RelativePath>(filePath, subscription.Value.Item1));
            }

            return result;
        }

        private IFileInfo GetFileInfoOrThrow(FilePath filePath)
        {
            // The extended form of the path is passed so that existence checks also work for paths
            // beyond the normal length limit.
            var info = _fileSystem.CreateFileInfo(filePath.GetExtendedPath());
            if (!info.Exists)
            {
                throw new FileNotFoundException(filePath);
            }

            return info;
        }

        private IDirectoryInfo GetDirectoryInfoOrThrow(FolderPath folderPath)
        {
            // Same pattern as GetFileInfoOrThrow, throwing DirectoryNotFoundException when the
            // folder does not exist.
            var info = _fileSystem.CreateDirectoryInfo(folderPath.GetExtendedPath());
            if (!info.Exists)
            {
                throw new DirectoryNotFoundException(folderPath);
            }

            return info;
        }

        public async Task<IFileSystemObjectInformation> CreateRemoteFolderAsync(FolderPath parentFolder, FileSystemName folderName, CancellationToken ct)
        {
            // The lazy wrapper delays the subscription lookup until its value is read. For a
            // subscription-descendant parent, that happens only after the parent id has been
            // resolved, so parent-location errors are thrown first.
            var subscriptionInfo = new Lazy<ISubscriptionInfo>(() => GetSubscriptionInfo(parentFolder), false);
            var parentFolderId = GetFolderIdForCreateRemoteFolder(parentFolder, subscriptionInfo);
            var result = await CreateRemoteFolderAndApplyToLocalAsync(parentFolderId, folderName, subscriptionInfo.Value, ct).ConfigureAwait(false);

            // Any apply result other than Success or NoChanges throws, even though the remote
            // folder has already been created.
            if (result != ApplyRemoteChangesToLocalResult.Success && result != ApplyRemoteChangesToLocalResult.NoChanges)
            {
                throw new InvalidOperationException($"Could not apply remote changes to local disk: {result}");
            }

            var newFolderPath = Path.Combine(parentFolder, folderName);
            // Reads the new folder back from local tracking. If it is not found, that is reported
            // with a custom message instead of returning null.
            return GetLocallyTrackedFileInfo(newFolderPath.ToFileSystemPath()).GetNonNullOrThrowWithCustomMessage(
                    "localInfo",
                    "Changes were successfully applied but cannot be found in the local database. This might indicate another process has renamed or deleted the folder before we completed the operation.",
                    nameof(CreateRemoteFolderAsync));
        }

        /// <summary>
        /// Creates the folder remotely and records it in the subscription's sync store as a partial
        /// sync that contains only this folder. It then caches the folder's properties and asks the
        /// change applier to write just this one remote id to local disk.
        /// </summary>
        private async Task<ApplyRemoteChangesToLocalResult> CreateRemoteFolderAndApplyToLocalAsync(IFileSystemId parentFolderId, FileSystemName folderName, ISubscriptionInfo subscriptionInfo, CancellationToken ct)
        {
            var response = await _remoteFileSystem.CreateFolderAsync(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty, parentFolderId, folderName, ct).ConfigureAwait(false);

            var createdFolders = new[] { response.ResultFolder };

            // The synthesized response lists the new folder as the only created folder, with empty
            // file and removal arrays, so the store sees a single addition.
            var synthesizedChanges = new AdhocSyncResponse(subscriptionInfo.Subscription.FolderId, Array.Empty<IRemoteFile>(), Array.Empty<FileSystemId>(), createdFolders, Array.Empty<FileSystemId>());

            subscriptionInfo.SyncStoreAccess.AddRemoteSync(synthesizedChanges, isFullSync: false);

            subscriptionInfo.PropertyCache.SetFolderProperties(createdFolders, m => m.ToRemoteFolderProperties());

            var remoteId = response.ResultFolder.Id.UniqueId.Value;

            return await _remoteChangeApplier.ApplyRemoteChangesToLocalAsync(subscriptionInfo, new[] { remoteId }).ConfigureAwait(false);
        }

        /// <summary>
        /// Rejects parents outside the root folder. A subscription root is allowed as the parent
        /// only when the remote supports uploads there, and its id is the subscription's folder id.
        /// A folder deeper inside a subscription uses its locally tracked id. Every other location
        /// throws.
        /// </summary>
        private IFileSystemId GetFolderIdForCreateRemoteFolder(FolderPath parentFolder, Lazy<ISubscriptionInfo> subscriptionInfo)
        {
            var parentRelativePath = TryGetPathRelativeToRoot(parentFolder) ?? throw new InvalidOperationException($"The specified parent folder {parentFolder.Value} is not a descendent of the root folder {_rootFolderPath}");
            var validatePathResult = _subscriptionManager.ValidatePath(_driveType, parentRelativePath);
            switch (validatePathResult)
            {
                case PathLocation.SubscriptionRoot:
                    if (!_remoteFileSystem.CanUploadToSubscriptionRoot)
                    {
                        throw new InvalidOperationException($"Cannot create a folder under the subscription root {parentFolder.Value} as it is not supported by the remote file system.");
                    }
                    return subscriptionInfo.Value.Subscription.FolderId;

                case PathLocation.SubscriptionDescendant:
                    return GetLocallyTrackedFileId(parentFolder);

                default:
                    throw new InvalidOperationException($"The specified parent folder {parentFolder.Value} is not a valid path location to create a new folder");
            }
        }

        public FolderRelativePath GetSubscriptionFolderPath(FileSystemPath targetPath)
        {
            // Returns null when the path is under no subscription; otherwise it returns that
            // subscription's folder path.
            var subscription = TryGetSubscriptionInfo(targetPath);

            if (subscription == null)
            {
                return null;
            }

            return new FolderRelativePath(subscription.Value.Item2.Subscription.SubscriptionFolderPath);
        }

        public void OnFileOpened(FilePath filePath)
        {
            // Paths outside every subscription are ignored. For a subscribed path, the scheduler
            // is told that the subscription's folder had activity.
            var subscription = TryGetSubscriptionInfo(filePath);

            if (subscription != null)
            {
                _syncSchedulerActivityTracker.OnSyncFolderUpdated(subscription.Value.Item2.Subscription.DriveType, subscription.Value.Item2.SyncStoreAccess.SubscriptionFolderId);
            }
        }

        public void QueueCheckFileStatusAndDownloadOrFree(FilePath filePath)
        {
            // Only queues the path; it does not check whether the path is inside a subscription.
            _hydrationManager.EnqueueFileForHydrationCheck(filePath);
        }

        /// <summary>
        /// Refuses moving a subscription root or any folder that contains one. Paths outside the
        /// root folder are always allowed. With a subscription at "Hub/Proj", moving "Hub" is
        /// refused because the key descends from it, while moving "Hub/Proj/Docs" is allowed.
        /// </summary>
        public bool ShouldAllowMove(IFileSystemPath fullPath)
        {
            var relativePath = TryGetPathRelativeToRoot(fullPath);
            return relativePath == null || !_subscriptionRootPathToSubscriptionInfo.Any(
                x =>
                    x.Key.Equals(relativePath) ||
                    x.Key.IsDescendentOf(relativePath));
        }

        /// <summary>
        /// Needs two ids: the file's id and the id of the folder one level above the file's
        /// subscription folder. Any failed lookup logs an error and returns null.
        /// </summary>
        public string GetAppHandlerUri(FileSystemPath fullFilePath)
        {
            var fileSubObjectInfo = GetFileSystemObjectInformationForPaths(fullFilePath.Yield());
            if (!fileSubObjectInfo.Any())
            {
                _logger.Log(LogType.Error, "Failed to get item information for {filePath}", fullFilePath);
                return null;
            }

            var subscriptionPath = GetSubscriptionFolderPath(fullFilePath);
            if (subscriptionPath == null)
            {
                _logger.Log(LogType.Error, "Failed to get subscription folder path for {filePath}", fullFilePath);
                return null;
            }

            // The folder above the subscription folder is resolved against the root folder to
            // build its full path, and its id is then read from the store.
            var hubProjectFolderPath = Path.Combine(_rootFolderPath.Value, subscriptionPath.GetParentFolder());
            var folderSubObjectInfo = GetFileSystemObjectInformationForPaths(hubProjectFolderPath.ToFileSystemPath().Yield());
            if (!folderSubObjectInfo.Any())
            {
                _logger.Log(LogType.Error, "Failed to get item information for {hubPath}", hubProjectFolderPath);
                return null;
            }

            return _remoteFileSystem.GetAppHandlerUri(fileSubObjectInfo.First().FileId, folderSubObjectInfo.First().FileId);
        }

        /// <summary>
        /// Throws ArgumentException instead of returning null when the folder is under no
        /// subscription.
        /// </summary>
        private ISubscriptionInfo GetSubscriptionInfoFromFolderPath(FolderPath folderPath)
        {
            var subscriptionInfo = TryGetSubscriptionInfo(folderPath);
            if (!subscriptionInfo.HasValue)
            {
                throw new ArgumentException($"No subscription for {folderPath} found.");
            }

            return subscriptionInfo.Value.Item2;
        }

        private Task<IWorkspaceScanResult> HandleScanWorkspaceRequestAsync(ScanSource scanSource, FolderPath projectFolderPath, IPathsRequiringScanTracker pathsRequiringScanTracker, CancellationToken cancellationToken)
        {
            // The subscription lookup runs before the running-scan check, so an unknown folder
            // throws ArgumentException even while another scan is in progress.
            var subscriptionInfo = GetSubscriptionInfoFromFolderPath(projectFolderPath);

            // A new scan starts only when none has been recorded or the recorded one has reached a
            // final state. Otherwise a WorkspaceScanAlreadyRunningException reports the current
            // task's status.
            if (_workspaceScanTask == null || _workspaceScanTask.IsCompleted || _workspaceScanTask.IsFaulted || _workspaceScanTask.IsCanceled)
            {
                return RecordWorkspaceScanTaskAndExecuteAsync(scanSource, subscriptionInfo, pathsRequiringScanTracker, cancellationToken);
            }

            throw new SyncEngine.Exceptions.WorkspaceScanAlreadyRunningException($"Scan workspace task exists with status of {_workspaceScanTask.Status}", null);
        }

        private async Task<IWorkspaceScanResult> RecordWorkspaceScanTaskAndExecuteAsync(ScanSource scanSource, ISubscriptionInfo subscriptionInfo, IPathsRequiringScanTracker pathsRequiringScanTracker, CancellationToken cancellationToken)
        {
            // The thread-pool task is stored in the field before it is awaited, so a request that
            // arrives during the scan sees it as still running.
            _workspaceScanTask = Task.Run(() => StartDiskScanTask(scanSource, subscriptionInfo, pathsRequiringScanTracker, cancellationToken));
            return await _workspaceScanTask.ConfigureAwait(false);
        }
    }
}
