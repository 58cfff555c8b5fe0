/*
 * Reacts to subscription lifecycle events for this manager's drive type and keeps a sync store and
 * per-path state for each subscription folder. OnSubscriptionProcessed returns the work to the
 * event raiser as a task; Subscribe and Update/Resubscribe go through ProcessSubscriptionAsync,
 * while Unsubscribe goes through store, file and post-unsubscribe teardown.
 * ProcessSubscriptionAsync applies a server sync response to the property cache and sync store,
 * triggers a remote sync or job refresh, and computes long and trailing-whitespace paths from the
 * stored remote tree. The per-subscription info dictionary, keyed by subscription folder path, is
 * shared state: ConnectSubscription must fill it before processing, and deletion clears it under
 * the processing lock. Two long-running loops refresh jobs after settle-down signals and drain the
 * remote sync queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.LongPath;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
using SyncEngine.Model.Store;
using ExceptionUtils = Melvitia.Common.Utilities.Exceptions.ExceptionUtils;

namespace Melvitia.Core
{
    internal sealed partial class SyncManager : ISyncManager, ISyncManagerPausedProvider, ISyncManagerEvents, IDisposable, ISyncLocalActions, ISyncManagerTriggers, ISyncManagerServicesForJobRefresher, Melvitia.FileSystem.Common.Contracts.IVirtualFileSystemDispatcher
    {
        /// <summary>
        /// Marks the subscription for removal if the project folder under the sync root is confirmed missing.
        /// If it cannot be determined whether the folder exists, no action is taken.
        /// </summary>
        private void TryAutoUnsubscribeIfProjectFolderConfirmedMissing(ISubscription subscription)
        {
            string projectFolderPath = Path.Combine(_rootFolderPath.Value, subscription.SubscriptionFolderPath.Value);

            // DirectoryExists is tri-state: false means confirmed missing, null means the check
            // could not decide and the out exception is logged, and true leads to no action and no
            // log.
            bool? projectFolderExists = _fileSystemUtils.DirectoryExists(projectFolderPath, out Exception directoryCheckException);

            // Only an explicit false marks the subscription, so a failed check can never
            // unsubscribe.
            if (projectFolderExists == false)
            {
                _logger.Log(LogType.Info,
                "Auto-unsubscribing subscription '{subscriptionName}' (drive type {driveType}): project folder '{path}' is confirmed missing while the drive root is present.",
                subscription.SubscriptionName, _settings.DriveType, projectFolderPath);

                //At this stage the project folder is confirmed missing, while its drive root is visible, which indicates
                //the project folder may have been deleted.
                _subscriptionManager.MarkForUnsubscribe(subscription,
                    SubscriptionMarkForRemovalReason.EmptySubscriptionAutoRemove, CancellationToken.None);
            }
            else if (!projectFolderExists.HasValue)
            {
                //Not Safe to auto-unsubscribe yet, so no action taken.
                _logger.Log(LogType.Info, null, null, directoryCheckException,
                 "Not auto-unsubscribing subscription '{subscriptionName}' (drive type {driveType}): could not determine whether project folder '{path}' exists.",
                 subscription.SubscriptionName, _settings.DriveType, projectFolderPath);
            }
        }

        /// <summary>
        /// The handler does not await its work; it hands the task to the event args through
        /// AddTaskToAwait so the raiser can await it. Events for another drive type return without
        /// adding any task.
        /// </summary>
        private void OnSubscriptionProcessed(object sender, SubscriptionProcessedEventArgs e)
        {
            if (!e.Subscription.DriveType.Equals(_settings.DriveType))
            {
                // ignoring events for subscriptions of the other drive types. This should never happen as the SyncManager is created per drive type.
                return;
            }
            var task = OnSubscriptionProcessedAsync(e);
            e.AddTaskToAwait(task);
        }

        /// <summary>
        /// Update and Resubscribe share UpdateSubscriptionContent and differ only in the
        /// isResubscribe flag. An unknown operation throws synchronously, before any task exists,
        /// so the exception leaves OnSubscriptionProcessed instead of being recorded on the args.
        /// </summary>
        private Task OnSubscriptionProcessedAsync(SubscriptionProcessedEventArgs e)
        {
            switch (e.SubscriptionOperation)
            {
                case SubscriptionOperation.Subscribe:
                    return InitializeNewSubscription(e);
                case SubscriptionOperation.Update:
                    return UpdateSubscriptionContent(e, false);
                case SubscriptionOperation.Resubscribe:
                    return UpdateSubscriptionContent(e, true);
                case SubscriptionOperation.Unsubscribe:
                    return DeleteSubscriptionAsync(e);
                default:
                    throw new InvalidOperationException($"Unexpected SubscriptionOperation: {e.SubscriptionOperation}");
            }
        }

        private void ConnectSubscription(ISubscription subscription)
        {
            // The created info carries the sync store access and property cache that
            // ProcessSubscriptionAsync and DeleteSyncStoreAsync later look up by folder path.
            var subscriptionInfo = _subscriptionInfoFactory.Create(subscription, _rootFolderPath, this);
            // The info just created replaces any entry that already exists for this folder path.
            _subscriptionRootPathToSubscriptionInfo[subscription.SubscriptionFolderPath] = subscriptionInfo;
        }

        /// <summary>
        /// Order matters: the leftover store is deleted before the info is connected, so the new
        /// subscription starts from an empty store. The info must be connected before
        /// ProcessSubscriptionAsync, which otherwise returns NotFound. Folder creation and change
        /// registration come last, after the store holds the server tree.
        /// </summary>
        private async Task InitializeNewSubscription(SubscriptionProcessedEventArgs args)
        {
            var subscription = args.Subscription;
            ISyncResponse syncResponse = args.SyncResponse;

            using var perfLog = _logger.CreatePerformanceLog(LogType.Debug, Tags.Telemetry, ActivityKind.Internal,
            [
                new KeyValuePair<string, string>("subscription.path", subscription.SubscriptionFolderPath.Value)
            ], "InitialSubscription");
            try
            {
                // Deletes any store left for this drive type, folder id and store key; the result
                // is true only when something was found and removed.
                bool storeDeleted = _subscriptionInfoFactory.DeleteSubscription(subscription.DriveType,
                    subscription.FolderId,
                    subscription.StoreKey,
                    null);
                if (storeDeleted)
                {
                   _logger.Log(LogType.Info, "Found and deleted existing files for a subscription that was not tracked: {subscriptionName}", subscription.SubscriptionName);
                }
                ConnectSubscription(subscription);

                // Runs as a full sync (isFullSync true, isResubscribe false). The path lists in
                // the result are copied onto the args so the event raiser can report them.
                var syncResult = await ProcessSubscriptionAsync(subscription, syncResponse, true, false)
                    .ConfigureAwait(false);
                args.TrailingWhitespacePaths = syncResult.TrailingWhitespacePaths;
                args.LongPaths = syncResult.LongPaths;

                await EnsureSubscriptionFolderExists(subscription).ConfigureAwait(false);
                RegisterForSubscriptionEvents(subscription);
            }
            catch (Exception ex) when (!ExceptionUtils.IsKnownProgrammingException(ex))
            {
                // Known programming exceptions are excluded by the filter and propagate. Any other
                // failure is recorded on the args instead of being thrown.
                HandleSubscriptionWorkException(args, ex);
            }
        }

        /// <summary>
        /// The event is raised only when a handler is attached; logging happens either way.
        /// </summary>
        private void RaiseStorageFailureOccurred(StorageException storageException)
        {
            _logger.Log(LogType.Error, storageException, "Storage failure caught during sync work. IsRetryable={isRetryable}", storageException.IsRetryable);
            StorageFailureOccurred?.Invoke(new StorageExceptionEventArgs(storageException));
        }

        /// <summary>
        /// A StorageException also raises StorageFailureOccurred. Every handled exception marks the
        /// args failed and is added as an error. DeleteSubscriptionAsync sets these fields
        /// directly, so storage failures there raise no event.
        /// </summary>
        private void HandleSubscriptionWorkException(SubscriptionProcessedEventArgs args, Exception e)
        {
            if (e is StorageException storageException)
            {
                RaiseStorageFailureOccurred(storageException);
            }
            args.Failed = true;
            args.AddError(e);
        }

        private void RegisterForSubscriptionEvents(ISubscription subscription)
        {
            // The absolute path built here matches the one DeleteSyncStoreAsync passes to
            // UnregisterSubscription.
            var path = new FolderPath(Path.Combine(_rootFolderPath, subscription.SubscriptionFolderPath));
            _changeNotifier.RegisterSubscription(path);
        }

        /// <summary>
        /// Nothing is connected here, so an update for a folder with no info entry makes
        /// ProcessSubscriptionAsync return NotFound quietly and still ensures the folder. The path
        /// lists from the result are discarded.
        /// </summary>
        private async Task UpdateSubscriptionContent(SubscriptionProcessedEventArgs args, bool isResubscribe)
        {
            var subscription = args.Subscription;
            ISyncResponse syncResponse = args.SyncResponse;
            try
            {
                await ProcessSubscriptionAsync(subscription, syncResponse, false, isResubscribe).ConfigureAwait(false);
                await EnsureSubscriptionFolderExists(subscription);
            }
            catch (Exception e) when (!ExceptionUtils.IsKnownProgrammingException(e))
            {
                HandleSubscriptionWorkException(args, e);
            }
        }

        /// <summary>
        /// Walks the relative path one segment at a time from the root. For root C:\R and
        /// subscription A\B it checks C:\R\A with parent C:\R, then C:\R\A\B with parent C:\R\A,
        /// and reports only the missing folders as created.
        /// </summary>
        private async Task EnsureSubscriptionFolderExists(ISubscription subscription)
        {
            string pathSoFar = _rootFolderPath.Value;
            string[] subscriptionFolderRelativePath = subscription.SubscriptionFolderPath.Value.Split(Path.DirectorySeparatorChar);
            foreach (var folderPath in subscriptionFolderRelativePath)
            {
                var path = Path.Combine(pathSoFar, folderPath);
                // A remote folder descriptor is built for every segment, even when the folder
                // already exists locally.
                var folder = _remoteFileSystemFactory.CreateRemoteFolder(_rootFolderPath.Value, pathSoFar, path, folderPath);
                if (!_fileSystem.DirectoryExists(path))
                {
                    // The creation is reported against the parent path, and the new folder is
                    // passed as the remote descriptor.
                    await _changeNotifier.OnFolderCreatedAsync(new FolderPath(pathSoFar), folder).ConfigureAwait(false);
                }
                pathSoFar = path;
            }
        }

        /// <summary>
        /// Holding the processing lock keeps other subscription processing from starting during
        /// teardown. With an info entry, it removes the store and the per-path entries in four
        /// dictionaries. Without one, CW storage deletes by identifiers; otherwise it returns early
        /// and skips unregistering.
        /// </summary>
        private async Task DeleteSyncStoreAsync(ISubscription subscription, CancellationToken ct)
        {
            using (await ObtainCurrentlyProcessingSubscriptionLockAsync(ct).ConfigureAwait(false))
            {
                if(_subscriptionRootPathToSubscriptionInfo.TryGetValue(subscription.SubscriptionFolderPath, out var subscriptionInfo))
                {
                    // The in-flight processing task uses this subscription's store, so it must
                    // finish before the store is deleted.
                    await WaitForSubscriptionToFinishCurrentProcessingAsync(subscriptionInfo).ConfigureAwait(false); 
                    _subscriptionInfoFactory.DeleteSubscription(subscriptionInfo);
                    _subscriptionRootPathToSubscriptionInfo.TryRemove(subscription.SubscriptionFolderPath, out _);
                    _lastChangesToLocal.TryRemove(subscription.SubscriptionFolderPath, out _);
                    _consecutiveFailuresByPath.TryRemove(subscription.SubscriptionFolderPath, out _);
                    _lastApplyChangesAttemptTime.TryRemove(subscription.SubscriptionFolderPath, out _);
                }
                else if (_useCWStorage)
                {
                    _subscriptionInfoFactory.DeleteSubscription(subscription.DriveType, subscription.FolderId, subscription.StoreKey, null);
                }
                else
                {
                    return;
                }
            }

            // Unregistration runs after the lock is released, and it is reached only from the info
            // and CW-storage branches.
            var path = new FolderPath(Path.Combine(_rootFolderPath, subscription.SubscriptionFolderPath));
            _changeNotifier.UnregisterSubscription(path);
        }

        /// <summary>
        /// Deletes the subscription folder through the change notifier, then asks it to remove the
        /// parent folder if empty.
        /// </summary>
        private async Task DeleteSubscriptionFiles(ISubscription subscription)
        {
            var folderPath = Path.Combine(_rootFolderPath, subscription.SubscriptionFolderPath);
            if (_fileSystem.DirectoryExists(folderPath))
            {
                await _changeNotifier.OnFolderDeletedAsync(new FolderPath(folderPath), true, true).ConfigureAwait(false);
            }

            // Delete empty parent directories
            var foldersToDelete = new List<FolderPath>();
            string parentFolder = Path.Combine(_rootFolderPath.Value, subscription.ParentPath);

            // The list gets a single entry, the subscription's parent folder, which is added even
            // when that folder does not exist.
            foldersToDelete.Add(new FolderPath(parentFolder));
            if(_fileSystem.DirectoryExists(parentFolder))
            {
                var parentFolderAttributes = _fileSystem.GetAttributes(parentFolder);
                if (parentFolderAttributes.HasFlag(FileAttributes.ReadOnly)) 
                {
                    // Clears only the ReadOnly bit and keeps the other attributes, so
                    // ReadOnly|Directory becomes Directory before the parent is handed on for
                    // deletion.
                    parentFolderAttributes &= ~FileAttributes.ReadOnly;
                    _fileSystem.SetAttributes(parentFolder, parentFolderAttributes);
                }
            }

            await _changeNotifier.OnFolderDeleteParentHierarchyIfEmptyAsync(foldersToDelete).ConfigureAwait(false);
        }

        /// <summary>
        /// The store and change registration are removed before the local files are deleted, and
        /// the post-unsubscribe handler runs last. A failure in any step skips the remaining steps
        /// and is recorded on the args.
        /// </summary>
        private async Task DeleteSubscriptionAsync(SubscriptionProcessedEventArgs args)
        {
            var subscription = args.Subscription;
            try
            {
                await DeleteSyncStoreAsync(subscription, CancellationToken.None).ConfigureAwait(false);
                await DeleteSubscriptionFiles(subscription).ConfigureAwait(false);
                
                await RunPostUnsubscribeHandlerAsync(subscription, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception e) when (!ExceptionUtils.IsKnownProgrammingException(e))
            {
                args.Failed = true;
                args.AddError(e);
            }
        }

        private async Task RunPostUnsubscribeHandlerAsync(ISubscription subscription, CancellationToken cancellationToken)
        {
            await _postUnsubscribeHandler.HandleAsync(subscription.DriveType, subscription.FolderId,
                subscription.StoreKey, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The lock is acquired first, then a verbose performance log starts. The returned disposer
        /// releases the lock and ends the log together, so a using on the result times how long the
        /// lock was held.
        /// </summary>
        private async Task<IDisposable> ObtainCurrentlyProcessingSubscriptionLockAsync(CancellationToken ct)
        {
            var disposableLock = await _currentProcessingSubscriptionAsyncLock.LockAsync(ct).ConfigureAwait(false);
            var performanceLog = _logger.CreatePerformanceLog(LogType.Verbose, new[] { "Locks", "SyncManager" }, null,
                "Lock/Unlock _currentProcessingSubscriptionAsyncLock");

            // ReSharper disable once AccessToDisposedClosure
            return new ActionDisposer(() =>
            {
                disposableLock.Dispose();
                performanceLog.Dispose();
            }, false);
        }

        /// <summary>
        /// _currentlyProcessingSubscription is a nullable pair of info and task, and null means
        /// nothing is running. It waits only when the running info is this same instance by
        /// reference, and awaiting a faulted task rethrows its exception.
        /// </summary>
        private async Task WaitForSubscriptionToFinishCurrentProcessingAsync(ISubscriptionInfo subscriptionInfo)
        {
            if (_currentlyProcessingSubscription == null)
            {
                return;
            }

            var (processingSubscriptionInfo, processingSubscriptionTask) = _currentlyProcessingSubscription.Value;
            if (ReferenceEquals(processingSubscriptionInfo, subscriptionInfo))
            {
                await processingSubscriptionTask.ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The store is always updated, even from an empty response, while the property cache
        /// changes only when the response has content. isFullSync or isResubscribe also initializes
        /// the post-full-sync handler and forces a remote sync.
        /// </summary>
        private async Task<SubscriptionProcessResult> ProcessSubscriptionAsync(ISubscription item, ISyncResponse syncResponse, bool isFullSync, bool isResubscribe)
        {
            if(!_subscriptionRootPathToSubscriptionInfo.TryGetValue(item.SubscriptionFolderPath, out var subscriptionInfo))
            {
                // the subscription wasn't added (to _subscriptionRootPathToSubscriptionInfo) properly. probably due to an exception.
                return SubscriptionProcessResult.NotFound;
            }

            ISyncStoreAccess syncStoreAccess = subscriptionInfo.SyncStoreAccess;
            IPropertyCache propertyCache = subscriptionInfo.PropertyCache;

            if (!syncResponse.IsEmpty)
            {
                using (_logger.CreatePerformanceLog(LogType.Debug, null, null, "Updating property cache with server changes"))
                {
                    // File and folder deletions are merged with Union and removed before the
                    // current properties are set.
                    propertyCache.DeleteItems(syncResponse.DeletedFiles.Union(syncResponse.DeletedFolders));

                    IReadOnlyDictionary<FileSystemId, FolderAttributesChangedResult> foldersAttributesChangedResult =
                        propertyCache.SetFolderProperties(syncResponse.CurrentFolders, m => m.ToRemoteFolderProperties());

                    // Folder changes are applied and notified before file changes.
                    await ProcessSubscription_HandleFolderStatusChangedAsync(foldersAttributesChangedResult, syncStoreAccess).ConfigureAwait(false);

                    IReadOnlyDictionary<FileSystemId, FileAttributesChangeResult> filesAttributesChangedResult =
                        propertyCache.SetFileProperties(syncResponse.CurrentFiles, m => m.ToRemoteFileProperties());

                    await ProcessSubscription_HandleFileAttributesStatusChangedAsync(filesAttributesChangedResult, syncStoreAccess).ConfigureAwait(false);
                }
            }

            SyncStoreAccess.AddRemoteSyncResult addRemoteSyncResult;
            using (_logger.CreatePerformanceLog(LogType.Debug, null, null, "Updating sync store"))
            {
                addRemoteSyncResult = syncStoreAccess.AddRemoteSync(syncResponse, isResubscribe);
            }

            if (isFullSync || isResubscribe)
            {
                _postFullSyncHandler.Initialize(syncStoreAccess, _settings.DriveType,
                    item.FolderId, item.StoreKey);
            }

            subscriptionInfo.UpdateLastSyncTime();

            var jobSet = _jobProcessor.GetJobSet();
            // Refreshes jobs only when the subscription is no longer stale and at least one queued
            // job is blocked because the subscription was stale.
            if (subscriptionInfo.IsStale == false && jobSet.Any(job =>
                    job.State is JobState.Queued { BlockStatus: BlockStatus.BlockedBecauseSubscriptionIsStale }))
            {
                TriggerRefreshJobs(true);
                //Trigger for refreshing jobs if the subscription is not stale and there are queued jobs that were blocked because of a stale subscription.
            }

            // A StoreEmpty result also forces a remote sync on a plain update. Any result other
            // than StoreEmpty or HadChanges triggers nothing.
            if (isFullSync || isResubscribe || addRemoteSyncResult == SyncStoreAccess.AddRemoteSyncResult.StoreEmpty)
            {
                TriggerRemoteSync(item.SubscriptionFolderPath);
            }
            // A plain update that changed the stored server tree refreshes the jobs, whose
            // refresher queues a remote sync when there are changes to apply locally.
            else if (addRemoteSyncResult == SyncStoreAccess.AddRemoteSyncResult.HadChanges)
            {
                TriggerRefreshJobs(false);
            }

            // Calculate LongPaths
            var projectFolder = Path.Combine(_rootFolderPath.Value, item.SubscriptionFolderPath.Value);
            using ISyncStoreReader syncStoreReader = syncStoreAccess.Store.LockStoreForRead("ProcessSubscriptionAsync");
            // The read lock taken above is held until the method returns. A missing remote state
            // throws; otherwise its commit is read to get the root tree for the path scans.
            var remoteState = syncStoreReader.GetRemoteState().GetNonNullOrThrow("remoteState");
            var remoteCommitHash = new ObjectHash(remoteState.Commit);
            SyncStoreCommit syncStoreCommit = syncStoreReader.ReadObject<SyncStoreCommit>(remoteCommitHash);
            // The absolute project folder is the prefix, so path lengths are measured as full
            // local paths against LongPathHelper.MaxPath.
            var longPaths = _syncOperations.TreeLongPaths(projectFolder, syncStoreCommit.Tree, syncStoreReader, LongPathHelper.MaxPath);
            var trailingWhitespacePaths = _syncOperations.TreeTrailingWhitespacePaths(projectFolder, syncStoreCommit.Tree, syncStoreReader);

            return new SubscriptionProcessResult(trailingWhitespacePaths, longPaths);
        }

        /// <summary>
        /// Builds the absolute local path from the root, the subscription path and the item's path
        /// relative to the repository.
        /// </summary>
        private string GetJobPath(ISyncStoreAccess syncStoreAccess, RelativePath repositoryPath) =>
            Path.Combine(_rootFolderPath, syncStoreAccess.SubscriptionPath.Value, repositoryPath);

        private async Task ProcessSubscription_HandleFolderStatusChangedAsync(
        IReadOnlyDictionary<FileSystemId, FolderAttributesChangedResult> attributesChangedResult,
        ISyncStoreAccess syncStoreAccess)
        {
            // The deferred query is enumerated again by Any, Select and the loop, each time over
            // the same dictionary.
            var foldersWithRelevantAttributesChanged = attributesChangedResult.Where(r => r.Value.HasAttributesChanged);

            if (!foldersWithRelevantAttributesChanged.Any()) return;
            // All changed ids are resolved to relative paths in one batch. Ids without a path, or
            // with a null path, are skipped.
            var fileSystemIdPaths = syncStoreAccess.FindRelativePathsById(foldersWithRelevantAttributesChanged.Select(x => x.Key).ToList());

            var notifyTasks = new List<Task>();
            foreach (var keyValuePair in foldersWithRelevantAttributesChanged)
            {
                if (fileSystemIdPaths.TryGetValue(keyValuePair.Key, out var filePath) && filePath != null)
                {
                    var jobPath = new FilePath(GetJobPath(syncStoreAccess, filePath));
                    // Only the current naming-standard result is passed. The notifications run
                    // concurrently and are awaited together below.
                    notifyTasks.Add(_changeNotifier.OnFolderAttributesChangedAsync(jobPath,
                    [
                        keyValuePair.Value.NamingStandardResult.Current
                    ]));
                }
            }

            await Task.WhenAll(notifyTasks).ConfigureAwait(false);
        }

        private async Task ProcessSubscription_HandleFileAttributesStatusChangedAsync(
            IReadOnlyDictionary<FileSystemId, FileAttributesChangeResult> fileAttributesChangedResult,
            ISyncStoreAccess syncStoreAccess)
        {
            var filesWithRelevantAttributesChanged = fileAttributesChangedResult.Where(r => r.Value.HasAttributesChanged);
            // The ids are materialized once so the empty check and the batch lookup use the same
            // list.
            var fileIds = filesWithRelevantAttributesChanged.Select(x => x.Key).ToList();

            if (fileIds.Count == 0)
            {
                return;
            }

            var fileIdPaths = syncStoreAccess.FindRelativePathsById(fileIds);
            var notifyTasks = new List<Task>();

            foreach (var fileAttributesChangedKeyValue in filesWithRelevantAttributesChanged)
            {
                if (fileIdPaths.TryGetValue(fileAttributesChangedKeyValue.Key, out var filePath) && filePath != null)
                {
                    var jobPath = new FilePath(GetJobPath(syncStoreAccess, filePath));
                    // Each file is notified with both its previous attributes and its changed
                    // attributes.
                    notifyTasks.Add(_changeNotifier.OnFileAttributesChangedAsync(jobPath, fileAttributesChangedKeyValue.Value.GetPreviousAttributesCollection(), fileAttributesChangedKeyValue.Value.GetChangedAttributesCollection()));
                }
            }

            await Task.WhenAll(notifyTasks).ConfigureAwait(false);
        }

        /// <summary>
        /// Loads the initial job state, then refreshes once per settle-down signal until disposed.
        /// Cancellation throws at each checkpoint, and a refresh error is logged and rethrown,
        /// which ends the loop.
        /// </summary>
        public async Task StartRefreshJobsTask(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            await RefreshJobsAsync(cancellationToken).ConfigureAwait(false); // Load initial state.
            while (!_isDisposed)
            {
                await _settleDownTimer.WaitOnSignalAsync(cancellationToken).ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();

                // We don't want to try and refresh jobs if in the middle of applying changes
                bool isContinue = await _localActivityTracker.WaitUntilNoLocalActivityAsync(cancellationToken).ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();
                if (isContinue)
                {
                    TriggerRefreshJobs(true);
                    continue;
                }

                // RefreshJobsStarted is raised outside the try, so if it throws,
                // RefreshJobsCompleted is not raised. Once inside the try, Completed is raised
                // even when the refresh fails.
                RefreshJobsStarted?.Invoke();
                try
                {
                    await RefreshJobsAsync(cancellationToken).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    _logger.Log(LogType.Error, e, "An error occurred while refreshing jobs.");
                    throw;
                }
                finally
                {
                    RefreshJobsCompleted?.Invoke();
                }
            }
        }

        private async Task StartProcessRemoteChangesTask(CancellationToken cancellationToken)
        {
            // Processes queued subscription paths one at a time, in order. _isDisposed is checked
            // only between items, and DequeueAsync waits until a path is queued or the token is
            // cancelled.
            while (!_isDisposed)
            {
                cancellationToken.ThrowIfCancellationRequested();
                IFolderRelativePath relativeFolderPath = await _remoteSyncQueue.DequeueAsync(cancellationToken).ConfigureAwait(false);
                await ProcessRemoteChangesAsync(relativeFolderPath, cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
