/*
 * Maps absolute paths to the subscription that holds them and a path relative to it, then sends
 * lookups, downloads, lock and unlock requests and create actions to that subscription's sync
 * store access and property cache. Lock and unlock call the remote file system and write the
 * returned lock state and properties into the subscription's property cache. Lock failures of type
 * ExpectedException raise LockFailed before being rethrown, and successful locks raise
 * LockObtained. QueueCreateFile either revives a previously deleted record or adds a new local
 * file, then triggers refresh jobs and publishes a LocalFileCreated notification.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;

using Polly;
using SyncEngine;
using Autodesk.Common;
using Melvitia.Common.Contracts;
using Melvitia.Common.Utilities;
using Melvitia.Core.FileSystemProperties;

using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Notifications;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities.Exceptions;
using Newtonsoft.Json;

using IDiffRecord = SyncEngine.Model.IDiffRecord;
using ISyncFile = Melvitia.FileSystem.Common.Contracts.ISyncFile;
using ISyncFolder = Melvitia.FileSystem.Common.Contracts.ISyncFolder;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;
using MediatR;
using Melvitia.Core.Properties;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.LongPath;
using ExceptionUtils = Autodesk.Common.Exceptions.ExceptionUtils;

namespace Melvitia.Core
{
    /// <summary>
    /// Manages Sync operation of subscriptions.
    /// </summary>
    internal sealed partial class SyncManager :
        ISyncManager,
        ISyncManagerPausedProvider,
        ISyncManagerEvents,
        IDisposable,
        ISyncLocalActions,
        ISyncManagerTriggers,
        ISyncManagerServicesForJobRefresher,
        IVirtualFileSystemDispatcher
    {
        public SyncStoreEngineType GetEngineType(ISubscription subscription)
        {
            // A linear scan over every subscription, matched by FolderId rather than by path. When
            // nothing matches, FirstOrDefault on the dictionary yields a default KeyValuePair
            // whose Value is null, which is why Value is checked instead of the pair.
            var subscriptionInfo = _subscriptionRootPathToSubscriptionInfo.FirstOrDefault(s => s.Value.Subscription.FolderId == subscription.FolderId);
            if (subscriptionInfo.Value == null)
            {
                throw new ArgumentException($"Failed to get EngineType for Subscription {subscription.SubscriptionName}.");
            }
            // The engine type comes from the store behind the matched subscription's sync store
            // access.
            return subscriptionInfo.Value.SyncStoreAccess.Store.EngineType;
        }

        public IReadOnlyDictionary<IFolderRelativePath, ISubscriptionInfo> GetSubscriptions()
        {
            // The field itself is returned, typed as read-only, not a snapshot, so callers see
            // later additions and removals.
            return _subscriptionRootPathToSubscriptionInfo;
        }

        #region IFileSystemProvider implementation

        /// <inheritdoc/>
        public event EventHandler<FileEventArgs> FileUpdatedLocally;

        /// <inheritdoc/>
        public event EventHandler<LockObtainedEventArgs> LockObtained;

        /// <inheritdoc/>
        public event EventHandler<LockFailureEventArgs> LockFailed;

        /// <inheritdoc/>
        public Task DownloadAsync(ExecutionContext executionContext, FilePath filePath, Stream outputStream, CancellationToken ct)
        {
            // The relative part of the path is wrapped as a FileRelativePath so the store can
            // resolve the item by path.
            var (relativePath, subscriptionInfo) = GetSubscriptionInfoAndRelativePath(filePath);
            return subscriptionInfo.SyncStoreAccess.DownloadAsync(executionContext, new FileRelativePath(relativePath), outputStream, ct);
        }

        /// <inheritdoc/>
        public Task DownloadAsync(ExecutionContext executionContext, FilePath filePath, FileSystemId fileSystemId, Stream outputStream, CancellationToken ct)
        {
            // Only the subscription is needed here, since the explicit fileSystemId selects the
            // item, so the relative path is discarded.
            var (_, subscriptionInfo) = GetSubscriptionInfoAndRelativePath(filePath);
            return subscriptionInfo.SyncStoreAccess.DownloadAsync(executionContext, fileSystemId, outputStream, ct);
        }

        /// <inheritdoc/>
        public IFileLockInformation TryGetServerLockInformation(IFileSystemObjectInformation info)
        {
            // The result is null when the relative path resolves to no subscription; otherwise the
            // lock state is read from that subscription's property cache, keyed by FileId.
            var subscriptionInfoAndPath = TryGetSubscriptionInfoAndRelativePath(info.RelativePath);
            return subscriptionInfoAndPath?.subscriptionInfo.PropertyCache.GetLockInformation(info.FileId);
        }

        /// <summary>
        /// This method is called for pinned file. Instead of relativePath and subscriptionId returned from db, Server is creating its own path from Subscription Location and RelativePath,
        /// it may be incorrect path. Hence a fix is required to use the correct absolute path.
        /// </summary>
        /// <param name="info">To get the latest version of relative path from db.</param>
        /// <returns>Correct absolute file path.</returns>
        private FilePath ReconstructAbsoluteFilePath(IFileSystemObjectInformation info)
        {
            // Joins the root folder path with the relative path stored in the record, ignoring any
            // path the caller built. For example, a root of C:\Root and a relative path of
            // Proj\a.dwg give C:\Root\Proj\a.dwg.
            return new FilePath(Path.Combine(_rootFolderPath, info.RelativePath.Value));
        }

        private IFileSystemId GetLocallyTrackedFileId(IFileSystemPath path)
        {
            var info = GetLocallyTrackedFileInfo(path);
            // Turns a missing tracked record into an exception, so callers never receive a null id
            // from this method.
            ExceptionUtils.GetNonNullOrThrow(info, nameof(info), nameof(GetLocallyTrackedFileId));
            return info.FileId;
        }

        /// <inheritdoc/>
        public IFileSystemObjectInformation GetLocallyTrackedFileInfo(IFileSystemPath filePath)
        {
            var subscriptionInfoAndPath = TryGetSubscriptionInfo(filePath);
            // A path outside every subscription is reported as untracked (null) rather than as an
            // error.
            if (subscriptionInfoAndPath == null) return null;
            var (relativePathBucket, subscriptionInfoBucket) = subscriptionInfoAndPath.Value;
            return subscriptionInfoBucket.SyncStoreAccess.GetFileSystemObjectInformation(relativePathBucket);
        }

        /// <inheritdoc/>
        public IFileSystemObjectInformation GetLocallyTrackedFileInfo(FileSystemPath filePath, out FileSystemPath longFilePath)
        {
            // The out parameter must be assigned by the callee, so longFilePath is available to
            // the caller even when no subscription matches and null is returned.
            var bucketResult = TryGetSubscriptionInfo(filePath, out longFilePath);
            if(bucketResult is {} valid)
                return valid.subscriptionInfo.SyncStoreAccess.GetFileSystemObjectInformation(valid.filePathBucket);
            
            return null;
        }

        /// <inheritdoc/>
        public IDictionary<FileSystemPath, IFileSystemObjectExtendedInformation> GetLocallyTrackedFileExtendedInfo(IEnumerable<FileSystemPath> filePaths)
        {
            var pathToExtendedInfo = new Dictionary<FileSystemPath, IFileSystemObjectExtendedInformation>();
            // Groups the requested paths by subscription, each with its relative path. The out
            // list collects paths that are answered by the subscription manager instead of a
            // store, and the loop below adds to it.
            var pathsRequiredSubscriptionRootFolder = BucketFilePathsBySubscription(filePaths, out var subscriptionFolderPaths);
            foreach (var (subscriptionInfo, values) in pathsRequiredSubscriptionRootFolder)
            {
                var relativePathToPathMap = new Dictionary<IRelativePath, FileSystemPath>();
                foreach (var (path, relativePath) in values)
                {
                    // An empty relative path means the path is the subscription folder itself, so
                    // it is sent to the subscription-manager lookup below rather than to the
                    // store.
                    if (string.IsNullOrEmpty(relativePath))
                    {
                        subscriptionFolderPaths.Add(path);
                        continue;
                    }

                    // If two paths share a relative path, the later one wins and the earlier path
                    // gets no entry.
                    relativePathToPathMap[relativePath] = path;
                }

                // One batched store query per subscription rather than one per path.
                var pathToFileInfo = subscriptionInfo.SyncStoreAccess.GetFileSystemObjectsInformation(relativePathToPathMap.Keys);
                var trimmedPathToInfo = new Dictionary<FileSystemPath, IFileSystemObjectInformation>();
                foreach (var info in pathToFileInfo)
                {
                    // Store results whose relative path was not requested are dropped, and the
                    // rest are re-keyed by the caller's original path.
                    if (relativePathToPathMap.TryGetValue(info.Key, out var path))
                    {
                        trimmedPathToInfo[path] = info.Value;
                    }
                }

                var ids = trimmedPathToInfo.Values.Select(v => v.FileId);
                // Property and lock data are fetched in one batch by FileId. The ids sequence is
                // lazy and is enumerated by this call.
                var pathToPropertyInfo = subscriptionInfo.PropertyCache.GetPropertyInformation(ids);
                foreach (var path in values.Select(p => p.Item1))
                {
                    // A path is left out of the result if it has either no store record or no
                    // cache entry, so the output can hold fewer entries than were requested.
                    if (!trimmedPathToInfo.TryGetValue(path, out var info)) continue;
                    if (!pathToPropertyInfo.TryGetValue(info.FileId, out var propertyInfo)) continue;
                    // For folders, the cached lock and compliance values are replaced by
                    // UnsupportedLockInformation and UnknownCompliance. Properties and naming
                    // standard are kept.
                    var adjustedPropertyInfo = info.IsFolder
                        ? new FilePropertyInformation(propertyInfo.Properties, FileLockInformation.UnsupportedLockInformation, propertyInfo.NamingStandard, FileComplianceInformation.UnknownCompliance())
                        : propertyInfo;

                    pathToExtendedInfo[path] = new FileSystemObjectExtendedInformation(info, adjustedPropertyInfo);
                }
            }

            // Get sub-folder info from Subscription Manager (which is based off of the local datastore)
            if (subscriptionFolderPaths.Any())
            {
                // Paths with no root-relative form are dropped. OfType also drops any result that
                // is not a RelativePath.
                var items = subscriptionFolderPaths
                    .Select(TryGetPathRelativeToRoot)
                    .Where(p => p != null)
                    .OfType<RelativePath>();

                var folderInformation = _subscriptionManager.GetSubscriptionFolderInformation(_driveType, items);
                foreach (var (path, folderInfo) in folderInformation)
                {
                    // Keys for folder results are rebuilt under _rootFolderPath as FolderPath
                    // objects. They match the caller's paths only through equality, and they
                    // overwrite any entry already stored for the same key.
                    var folderPath = new FolderPath(Path.Combine(_rootFolderPath, path));
                    pathToExtendedInfo[folderPath] = folderInfo;
                }
            }

            return pathToExtendedInfo;
        }
        
        #endregion
        
        /// <inheritdoc />
        public TrackedFileInfosResult GetTrackedFileInfosForTimestampComparison(FileSystemPath filePath, DateTime diskLastWriteUtc, IFileSystemId expectedId)
        {
            // When no subscription matches, the result still carries longFilePath, with both infos
            // null.
            var subscriptionInfoAndPath = TryGetSubscriptionInfo(filePath, out var longFilePath);
            if (subscriptionInfoAndPath == null)
            {
                return new TrackedFileInfosResult(null, null, longFilePath);
            }

            var (relativePathBucket, subscriptionInfoBucket) = subscriptionInfoAndPath.Value;
            // The store compares its records against the on-disk last-write time and the expected
            // id and returns the local and remote records as a pair.
            var infoTuple = subscriptionInfoBucket.SyncStoreAccess.GetTrackedFileInfosForTimestampComparison(relativePathBucket, diskLastWriteUtc, expectedId);
            var (localInfo, remoteInfo) = infoTuple;
            return new TrackedFileInfosResult(localInfo, remoteInfo, longFilePath);
        }

        /// <inheritdoc />
        public TrackedFileInfosResult GetTrackedFileInfos(FileSystemPath filePath, IFileSystemId expectedId)
        {
            var subscriptionInfoAndPath = TryGetSubscriptionInfo(filePath, out var longFilePath);
            if (subscriptionInfoAndPath == null)
            {
                return new TrackedFileInfosResult(null, null, longFilePath);
            }

            var (relativePathBucket, subscriptionInfoBucket) = subscriptionInfoAndPath.Value;
            // Same flow as the timestamp variant, but the store is given only the expected id.
            var infoTuple = subscriptionInfoBucket.SyncStoreAccess.GetTrackedFileInfos(relativePathBucket, expectedId);
            var (localInfo, remoteInfo) = infoTuple;
            return new TrackedFileInfosResult(localInfo, remoteInfo, longFilePath);
        }

        /// <inheritdoc />
        public IFileSystemObjectInformation GetRemoteTrackedFileInfo(FileSystemPath filePath, IFileSystemId expectedId)
        {
            // The long path is not needed here, so it is discarded.
            var subscriptionInfoAndPath = TryGetSubscriptionInfo(filePath, out _);
            if (subscriptionInfoAndPath == null)
            {
                return null;
            }

            var (relativePathBucket, subscriptionInfoBucket) = subscriptionInfoAndPath.Value;
            // Only the remote record is returned. Null means the path lies in no subscription.
            return subscriptionInfoBucket.SyncStoreAccess.GetRemoteFileSystemObjectInformation(relativePathBucket, expectedId);
        }

        /// <inheritdoc />
        public bool CheckIfLocalItemIsUnchanged(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext executionContext, FileSystemPath path)
        {
            // Unlike the Try lookups above, this resolution is not null-checked, so an
            // unresolvable path is not turned into a false result here.
            var (relativePath, subscriptionInfo) = GetSubscriptionInfoAndRelativePath(path);
            var syncStoreAccess = subscriptionInfo.SyncStoreAccess;

            return syncStoreAccess.CheckIfLocalItemIsUnchanged(executionContext, relativePath);
        }

        /// <inheritdoc />
        public async Task<IWorkspaceScanResult> ScanWorkspaceAsync(
            ExecutionContext executionContext,
            ScanSource scanSource,
            FolderPath folderPath,
            IPathsRequiringScanTracker pathsRequiringScanTracker,
            CancellationToken cancellationToken)
         => await HandleScanWorkspaceRequestAsync(scanSource, folderPath, pathsRequiringScanTracker, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// Passes the arguments to the private overload, which takes the scan result before the
        /// tracker.
        /// </summary>
        public async Task ApplyWorkspaceScanResultAsync(ExecutionContext executionContext, FolderPath folderPath, IPathsRequiringScanTracker pathsRequiringScanTracker, IWorkspaceScanResult workspaceScanResult)
        {
            await ApplyWorkspaceScanResultAsync(folderPath, workspaceScanResult, pathsRequiringScanTracker).ConfigureAwait(false);
        }

        #region LOCK/UNLOCK

        /// <summary>
        /// Locks file at provided path.
        /// </summary>
        /// <param name="executionContext">ExecutionContext will be used when logging.</param>
        /// <param name="filePath">Tu lock file at.</param>
        /// <param name="isImplicit">Is it implicit check-out operation.</param>
        /// <param name="ct">cancellationToken.</param>
        /// <exception cref="FileNotFoundException">When file at provided path is not found.</exception>
        /// <exception cref="FilePathNullException">When FilePath is NULL.</exception>
        /// <exception cref="InvalidPathException">When file's relative path inside subscription folder is invalid.</exception>
        /// <exception cref="ConnectionTimeOutException">When unable to connect to remote server.</exception>
        public async Task<IFileLockInformation> LockFileAsync(
            ExecutionContext executionContext,
            FilePath filePath,
            CancellationToken ct,
            bool isImplicit = false)
        {
            // Only ExpectedException is caught: LockFailed is raised with the path and the
            // implicit flag, and the exception is rethrown. Other exceptions propagate without the
            // event.
            try
            {
                // Paths longer than LongPathHelper.MaxPath are rejected before any lookup. The
                // throw sits inside the try, so LockFailed is raised for it too. The user-facing
                // description names only the file, taken from FileInfo.Name.
                if (filePath.Value.Length > LongPathHelper.MaxPath)
                {
                    var exceptionDescription = string.Format(CultureInfo.CurrentCulture, Resources.LockLongPathErrorDescription, new FileInfo(filePath.Value).Name);
                    throw new ExpectedIOException(
                        IOErrorCode.FolderNotReachable,
                        null,
                        exceptionDescription,
                        $"Can not lock file due to long path. Implicit={isImplicit}");
                }
                
                var (relativePath, subscriptionInfo) = GetSubscriptionInfoAndRelativePath(filePath);
                var syncStoreAccess = subscriptionInfo.SyncStoreAccess;
                // Looks up the shared id for the file's relative path. A null result skips the
                // remote call and both events, and the method returns UnknownLockInformation.
                var sharedFileSystemId = syncStoreAccess.FindSharedFileSystemId(new FileRelativePath(relativePath));

                if (sharedFileSystemId != null)
                {
                    // The id's metadata is checked against the path before any remote lock request
                    // is sent.
                    sharedFileSystemId.ThrowIfInvalidMetaData(filePath);
                    return await LockFileCoreAsync(executionContext, sharedFileSystemId, subscriptionInfo.PropertyCache, filePath, ct, isImplicit).ConfigureAwait(false);
                }
            }
            catch (ExpectedException ex)
            {
                LockFailed?.Invoke(this, new LockFailureEventArgs(filePath, ex, isImplicit));
                throw;
            }

            return FileLockInformation.UnknownLockInformation;
        }

        /// <inheritdoc />
        public async Task<IFileLockInformation> LockFileAsync(
            ExecutionContext executionContext,
            IFileSystemObjectInformation info,
            CancellationToken ct,
            bool isImplicit = false)
        {
            // The path is rebuilt from the record before the try, so the catch can report it in
            // LockFailed.
            var filePath = ReconstructAbsoluteFilePath(info);
            try
            {
                if (filePath.Value.Length > LongPathHelper.MaxPath)
                {
                    var exceptionDescription = string.Format(CultureInfo.CurrentCulture, Resources.LockLongPathErrorDescription, new FileInfo(filePath.Value).Name);
                    throw new ExpectedIOException(
                        IOErrorCode.FolderNotReachable,
                        null,
                        exceptionDescription,
                        $"Can not lock file due to long path. Implicit={isImplicit}");
                }
                
                // A record whose relative path resolves to no subscription falls through to
                // UnknownLockInformation without a remote call or event.
                var subscriptionInfoAndPath = TryGetSubscriptionInfoAndRelativePath(info.RelativePath);
                if (subscriptionInfoAndPath is { } valid)
                {
                    return await LockFileCoreAsync(executionContext, info.FileId, valid.subscriptionInfo.PropertyCache, filePath, ct, isImplicit).ConfigureAwait(false);
                }
            }
            catch (ExpectedException ex)
            {
                LockFailed?.Invoke(this, new LockFailureEventArgs(filePath, ex, isImplicit));
                throw;
            }

            return FileLockInformation.UnknownLockInformation;
        }

        private async Task<IFileLockInformation> LockFileCoreAsync(ExecutionContext executionContext, FileSystemId fileId, IPropertyCache lockCache,  FilePath filePath, CancellationToken ct, bool isImplicit)
        {
            // The remote lock request is sent first. Any exception thrown here skips both the
            // cache update and LockObtained.
            SingleFileResponse response = await _remoteFileSystem.LockFileAsync(executionContext, fileId, ct).ConfigureAwait(false);

            var lockInformation = response.ResultFile.LockInformation;
            // The cache is updated before LockObtained is raised, so event handlers read the new
            // lock state.
            lockCache.SetLockStatus(fileId, lockInformation, response.ResultFile.Properties);

            LockObtained?.Invoke(this, new LockObtainedEventArgs(filePath, isImplicit));

            return lockInformation;
        }

        /// <summary>
        /// Unlocks file at provided path.
        /// </summary>
        /// <param name="executionContext">ExecutionContext will be used when logging.</param>
        /// <param name="filePath">Tu unlock file at.</param>
        /// <param name="isImplicit">Is it implicit check-in operation.</param>
        /// <param name="ct">cancellationToken.</param>
        public async Task<IFileLockInformation> UnlockFileAsync(
            ExecutionContext executionContext, 
            FilePath filePath, 
            CancellationToken ct,
            bool isImplicit = false)
        {
            // Unlike locking, unlocking does no long-path check, catches nothing and raises no
            // events. A path outside every subscription only logs a warning.
            var subscriptionInfoAndPath = TryGetSubscriptionInfo(filePath);
            if (subscriptionInfoAndPath != null)
            {
                var (relativePath, subscriptionInfo) = subscriptionInfoAndPath.Value;
                var syncStoreAccess = subscriptionInfo.SyncStoreAccess;
                // As with locking, a missing shared id gives UnknownLockInformation without a
                // remote call.
                var sharedFileSystemId = syncStoreAccess.FindSharedFileSystemId(new FileRelativePath(relativePath));
                if (sharedFileSystemId != null)
                {
                    // The id's metadata is checked against the path before the unlock request.
                    sharedFileSystemId.ThrowIfInvalidMetaData(filePath);
                    return await UnlockFileCoreAsync(executionContext, sharedFileSystemId, subscriptionInfo.PropertyCache, ct).ConfigureAwait(false);
                }
            }
            else
            {
                _logger.Log(LogType.Warning,
                    "Attempted to unlock a file for a non-existent subscription: '{filePath}', IsImplicit: {isImplicit}",
                    filePath.Value, isImplicit);
            }

            return FileLockInformation.UnknownLockInformation;
        }

        /// <inheritdoc />
        public async Task<IFileLockInformation> UnlockFileAsync(
            ExecutionContext executionContext,
            IFileSystemObjectInformation info,
            CancellationToken ct,
            bool isImplicit = false)
        {
            // The record's own id is used directly. No shared-id lookup or metadata check is made
            // on this path.
            var subscriptionInfoAndPath = TryGetSubscriptionInfoAndRelativePath(info.RelativePath);
            if (subscriptionInfoAndPath is { } valid)
            {
                return await UnlockFileCoreAsync(executionContext, info.FileId, valid.subscriptionInfo.PropertyCache, ct).ConfigureAwait(false);
            }
            else
            {
                _logger.Log(LogType.Warning,
                    "Attempted to unlock a file for a non-existent subscription: '{RelativePath}', IsImplicit: {isImplicit}",
                    info.RelativePath.Value, isImplicit);
            }

            return FileLockInformation.UnknownLockInformation;
        }

        private async Task<IFileLockInformation> UnlockFileCoreAsync(ExecutionContext executionContext, FileSystemId fileId, IPropertyCache lockCache, CancellationToken ct)
        {
            var response = await _remoteFileSystem.UnlockFileAsync(executionContext, fileId, false, ct).ConfigureAwait(false);

            var lockInformation = response.ResultFile.LockInformation;
            // The returned lock state and properties replace the cached ones, mirroring
            // LockFileCoreAsync.
            lockCache.SetLockStatus(fileId, lockInformation, response.ResultFile.Properties);
            return lockInformation;
        }
        #endregion

        #region Queued Actions

        /// <inheritdoc />
        public void QueueCreateFile(ExecutionContext executionContext, FilePath filePath, IFileSystemId fileId)
        {
            // File size and timestamps are read once here and used by either branch below.
            var fileInfo = GetFileInfoOrThrow(filePath);
            var subscriptionInfo = GetSubscriptionInfoAndRelativePath(filePath);

            // The callback tries to revive an earlier deleted record for this relative path, using
            // the current size and write time. A non-null diff record is treated as the revived
            // case, and null falls through to adding a new local file.
            var diffRecord = HandleUndeleteForCreate<ISyncFile>(subscriptionInfo.subscriptionInfo, filePath, syncFile =>
            {
                var fileRelativePathBucket = new FileRelativePath(subscriptionInfo.filePathBucket);
                return subscriptionInfo.subscriptionInfo.SyncStoreAccess.TryUndeleteLocalFileAndUpdate(
                    fileRelativePathBucket,
                    syncFile,
                    fileInfo.Length,
                    fileInfo.LastWriteTimeUtc);
            });

            if (diffRecord is {})
            {
                var fileSystemId = _fileSystemIdFactory.CreateFileSystemId(diffRecord);
                // A new FileSystemId built from the UniqueId and MetaData serves as the cache key
                // for both the lookup and the indexer below.
                var copiedFileSystemId = new FileSystemId(fileSystemId.UniqueId, fileSystemId.MetaData);

                // Announces the revived item as synced, using the id derived from the diff record,
                // not the fileId argument.
                _fileSystemItemSyncedEventManager.SendEvent(this, filePath, fileSystemId, false);

                var propertyInformation =
                    subscriptionInfo.subscriptionInfo.PropertyCache.GetPropertyInformation(new[] { copiedFileSystemId });

                // When the cache knows the id, its lock and compliance values are sent as both the
                // old and the new attributes.
                if (propertyInformation.ContainsKey(copiedFileSystemId))
                {
                    // Update the lock status
                    var currentPropertyInformation = propertyInformation[copiedFileSystemId];
                    var attributes = new IItemAttribute[]
                    {
                        currentPropertyInformation.LockInformation, currentPropertyInformation.FileCompliance
                    };

                    _changeNotifier.OnFileAttributesChangedAsync(filePath, attributes, attributes);
                }
                else
                {
                    // With no cache entry, unknown lock and compliance values are reported
                    // instead.
                    var unknownAttributes = new IItemAttribute[]
                         { FileLockInformation.UnknownLockInformation, FileComplianceInformation.UnknownCompliance() };
                    _changeNotifier.OnFileAttributesChangedAsync(filePath, unknownAttributes, unknownAttributes);
                }
            }
            else
            {
                // No earlier record was revived, so a new local record is added using the caller's
                // fileId and the size and times read from disk.
                subscriptionInfo.subscriptionInfo.SyncStoreAccess.AddLocalFile(executionContext,
                    new FileRelativePath(subscriptionInfo.filePathBucket), fileInfo.Length, fileInfo.LastWriteTimeUtc, fileInfo.CreationTimeUtc,
                    fileId);
            }

            // Refresh jobs are triggered whichever branch ran.
            TriggerRefreshJobs(true);

            // The notification carries only the absolute path string.
            _mediator.Publish(new LocalFileCreated(filePath.Value));
        }
        #endregion
    }
}
