/*
 * Drives remote-to-local sync for each subscription. Triggers queue subscription paths.
 * ProcessRemoteChangesAsync records the running task under a lock, waits for local activity to
 * stop, then calculates the store's changes and applies them to disk inside a blocking modal Sync
 * activity. When the same non-empty change set comes back for a path, a per-path table indexed by
 * consecutive failures delays the retry. Each apply updates that failure count, raises events,
 * reports to the post-sync handler and re-arms the settle-down timer. Also updates the shared
 * state, reverts changes on disk, and keeps a pause count; releasing the last pause queues a full
 * remote sync.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Tasks;
using Melvitia.Core.ActivityLogger;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Utils;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using MediatR;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using SyncEngine;
using SyncEngine.Model;
using static SyncEngine.SyncOperations;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Melvitia.Core.SyncManager.ApplyChangesToLocalResult;

namespace Melvitia.Core
{
    internal sealed partial class SyncManager : ISyncManager, ISyncManagerPausedProvider, ISyncManagerEvents, IDisposable, ISyncLocalActions, ISyncManagerTriggers, ISyncManagerServicesForJobRefresher, IVirtualFileSystemDispatcher
    {
        /// <summary>
        /// Holds the subscription lock only long enough to look up the subscription and start its
        /// work. It stores the info and task in _currentlyProcessingSubscription, then awaits the
        /// task outside the lock so the lock is not held for the whole sync. A path with no
        /// registered subscription returns without doing anything.
        /// </summary>
        private async Task ProcessRemoteChangesAsync(IFolderRelativePath subscriptionPath, CancellationToken cancellationToken)
        {
            Task processChangesTask;
            using (await ObtainCurrentlyProcessingSubscriptionLockAsync(cancellationToken).ConfigureAwait(false))
            {
                if (!_subscriptionRootPathToSubscriptionInfo.TryGetValue(subscriptionPath, out var subscriptionInfo))
                {
                    return;
                }

                // The task is started while the lock is held, so it is already in the field before
                // the lock is released.
                processChangesTask = ProcessRemoteChangesAsync(subscriptionPath, subscriptionInfo, cancellationToken);

                _currentlyProcessingSubscription = (subscriptionInfo, processChangesTask);
            }

            try
            {
                await processChangesTask.ConfigureAwait(false);
            }
            finally
            {
                // Cleared even when the sync throws or is cancelled.
                _currentlyProcessingSubscription = null;
            }
        }

        /// <summary>
        /// The cancellation token only covers the wait for local activity to stop, because the sync
        /// call takes no token. The start notification is published with CancellationToken.None and
        /// carries the current pause state.
        /// </summary>
        private async Task ProcessRemoteChangesAsync(IFolderRelativePath subscription, ISubscriptionInfo subscriptionInfo, CancellationToken cancellationToken)
        {
            await _mediator.Publish(new ProcessChangesStarted(_rootFolderPath, Paused), CancellationToken.None).ConfigureAwait(false);

            await _localActivityTracker.WaitUntilNoLocalActivityAsync(cancellationToken).ConfigureAwait(false);
            await ProcessRemoteSyncForSubscriptionAsync(subscription, subscriptionInfo).ConfigureAwait(false);
        }

        public void TriggerRefreshJobs(bool fromLocalActivity = true)
        {
            // Five seconds is the default settle-down delay for callers that give none.
            TriggerRefreshJobs(5, fromLocalActivity);
        }

        private void TriggerRefreshJobs(int timeDelay, bool fromLocalActivity)
        {
            // While the timer still has seconds left, the pending local-activity flag is OR-ed
            // with the new one; once the timer has run out, the flag is replaced. Example: a local
            // trigger sets true, then a remote trigger with false inside the delay keeps it true.
            _timerStateHasLocalChanges = (_settleDownTimer.GetTimerSeconds() > 0) ? (_timerStateHasLocalChanges | fromLocalActivity) : fromLocalActivity;

            if (_timerStateHasLocalChanges)
            {
                ProjectActivityDetected?.Invoke();
            }

            // Starts the timer with timeDelay seconds; remote sync passes its backoff delay here.
            _settleDownTimer.StartTimer(timeDelay);
        }

        public void TriggerRemoteSync(IFolderRelativePath subscriptionPath)
        {
            // A null path queues every known subscription root.
            if (subscriptionPath != null)
                _remoteSyncQueue.Enqueue(subscriptionPath);
            else
                _remoteSyncQueue.Enqueue(_subscriptionRootPathToSubscriptionInfo.Keys);
        }

        /// <summary>
        /// On each tick, project activity is reported only if the latest trigger state includes
        /// local activity.
        /// </summary>
        private void SettleDownTimerTicked(object sender, SettleDownTimerTickEventArgs e)
        {
            if (_timerStateHasLocalChanges)
            {
                ProjectActivityDetected?.Invoke();
            }
        }

        /// <summary>
        /// Runs the job refreshers one at a time in order, checking cancellation before each one.
        /// </summary>
        public async Task RefreshJobsAsync(CancellationToken cancellationToken)
        {
            await _mediator.Publish(new ProcessChangesStarted(_rootFolderPath, Paused), CancellationToken.None).ConfigureAwait(false);
            foreach (var jobRefresher in _jobRefreshers)
            {
                cancellationToken.ThrowIfCancellationRequested();
                await jobRefresher.RefreshJobsAsync(this, _driveType, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A single remote apply pass. Calculate changes, publish them, stop if paused, blocked by
        /// a modal activity or held back by the backoff, then apply them and turn the per-item
        /// results into counters, events and the next refresh delay.
        /// </summary>
        internal async Task ProcessRemoteSyncForSubscriptionAsync(IFolderRelativePath path, ISubscriptionInfo subscriptionInfo)
        {
            using var _ = _logger.CreatePerformanceLog(LogType.Debug, Tags.Telemetry, System.Diagnostics.ActivityKind.Internal, new[]
            {
                            new KeyValuePair<string, string>("subscription.path", path.Value),
                        }, "ProcessRemoteSyncForSubscription");
            try
            {
                var store = subscriptionInfo.SyncStoreAccess;
                var changes = store.CalculateChanges();

                // Published before the pause and modal checks, so subscribers see the calculated
                // changes even when nothing is applied.
                await _mediator.Publish(
                 new SyncChangesCalculated(
                     _rootFolderPath,
                     changes
                 ), CancellationToken.None
            ).ConfigureAwait(false);

                if (Paused)
                {
                    _logger.Log(LogType.Warning, "Skipping ProcessRemoteSyncForSubscriptionAsync because SyncManager is Paused.");
                    return;
                }

                if (!_modalActivityReader.CanExecuteWorkflow(WorkflowIds.ApplicationOfRemoteChanges, subscriptionInfo.Subscription))
                {
                    _logger.Log(LogType.Information, "Remote changes are not being applied because a modal operation is in progress");
                    return;
                }

                // One timestamp is used both for the backoff check and as the stored attempt time.
                var remoteSyncTime = DateTime.UtcNow;

                _lastChangesToLocal.TryGetValue(path, out var previousChanges);
                // Backoff applies only when the same non-empty set of changes is seen again; a
                // different set is applied at once. Example: delay 30 and last attempt at t means
                // a pass at t+10 is skipped and one at t+30 proceeds.
                if (previousChanges != null && previousChanges.Any() &&
                    AreSameChanges(changes.ChangesToLocal, previousChanges))
                {
                    var (delay, consecutive) = CalculateRefreshSeconds(path);

                    // With no recorded attempt, MinValue makes any time pass the check.
                    var lastAttempt = _lastApplyChangesAttemptTime.TryGetValue(path, out var t) ? t : DateTime.MinValue;
                    var nextAllowedAttempt = lastAttempt.AddSeconds(delay);

                    if (remoteSyncTime < nextAllowedAttempt)
                    {
                        // Initial-sync processing is marked finished only when an earlier attempt
                        // exists and at least one consecutive failure is recorded.
                        if (_lastApplyChangesAttemptTime.ContainsKey(path) && consecutive >= 1)
                            _syncManagerIntialSyncRunningCache.FinishProcessing(path);

                        _logger.Log(
                            LogType.Debug,
                            "Backoff enforced: skipping ApplyChangesToLocalAsync for {subscription}. Next allowed attempt at {nextAllowedAttempt}.",
                            path.Value,
                            nextAllowedAttempt);

                        // Re-arms the timer with the backoff delay and no local activity.
                        TriggerRefreshJobs(delay, false);
                        ProjectActivityIgnored?.Invoke();
                        // Cleared after the event so a skipped pass does not make the next timer
                        // tick report project activity.
                        _timerStateHasLocalChanges = false;
                        return;
                    }
                }

                // IMPORTANT: need to check for initial updates before disk application.
                // This is because arbitraryDiskScan can clear initial status if there are exceptions.
                var isInitialSubscription = _syncManagerRemoteUpdateNotifier.AreInitialUpdatesPending(path);

                if (isInitialSubscription)
                {
                    InitialSubscriptionSyncStarted?.Invoke(new InitialSubscriptionSyncStartedEventArgs(_driveType, subscriptionInfo.Subscription.SubscriptionName));
                }

                ApplyChangesToLocalResult result;

                // The modal Sync activity for this subscription is held only while the changes are
                // applied and is released when the using block ends.
                using (await _modalActivityWriter.StartModalActivityBlockingAsync(ModalActivityIds.Sync, subscriptionInfo.Subscription, true))
                {
                    SubscriptionSyncingFromCloudStarted?.Invoke(path);
                    result = await _remoteChangeApplier.ApplyChangesToLocalAsync(changes.ChangesToLocal, changes.LocalStateCommitHash, subscriptionInfo).ConfigureAwait(false);
                }

                // A copy of this attempt's changes is stored for the next AreSameChanges check. It
                // is recorded whether or not the apply succeeded.
                _lastChangesToLocal[path] = changes.ChangesToLocal.ToArray();

                _lastApplyChangesAttemptTime[path] = remoteSyncTime;

                var successIndicesCount = 0;
                int processChangesCount = 0;
                int failedChangesCount = 0;
                var fileCreationSucceededParentIds = new HashSet<string>(StringComparer.Ordinal);
                var folderCreationSucceededParentIds = new HashSet<string>(StringComparer.Ordinal);

                // An item with a null status counts as processed but as neither a success nor a
                // failure.
                foreach (var change in result.ItemStatuses)
                {
                    var status = change.Result;
                    processChangesCount++;
                    successIndicesCount = status?.Success == true ? successIndicesCount + 1 : successIndicesCount;
                    failedChangesCount = status?.Success == false ? failedChangesCount + 1 : failedChangesCount;

                    var syncObject = change.DiffRecord.Object.SyncObject;

                    // Every folder change adds the folder's own id to
                    // fileCreationSucceededParentIds, whatever its status. Other items add their
                    // parent id to folderCreationSucceededParentIds only after a successful Create
                    // or Move.
                    if (syncObject.SyncObjectType == SyncObjectType.Folder)
                    {
                        fileCreationSucceededParentIds.Add(syncObject.Id.Value);
                    }
                    else
                    {
                        if (status is { Success: true } && change.DiffRecord is DiffRecord.Create or DiffRecord.Move)
                        {
                            folderCreationSucceededParentIds.Add(syncObject.ParentId.Value);
                        }
                    }
                }

                // Any success resets the failure count. Only a pass with failures and no successes
                // adds one. Example: three failures and one success leave the count at zero.
                if (successIndicesCount > 0 && processChangesCount > 0)
                {
                    _consecutiveFailuresByPath[path] = 0;
                }

                if (failedChangesCount > 0 && successIndicesCount == 0)
                {
                    _consecutiveFailuresByPath.AddOrUpdate(path, 1, (_, current) => current + 1);
                }

                if (failedChangesCount > 0)
                {
                    SubscriptionSyncApplyFailed?.Invoke(new SubscriptionSyncApplyFailedEventArgs(_driveType, subscriptionInfo.Subscription.SubscriptionName, isInitialSubscription, failedChangesCount, processChangesCount));
                }

                // Computed after the counter update, so the retry delay reflects this pass's
                // outcome.
                var (refreshTime, consecutiveFailures) = CalculateRefreshSeconds(path);

                if (consecutiveFailures > 0)
                {
                    _logger.Log(LogType.Debug, "{failedItemsCount} Remote changes failed to apply. Retrying in {retryTime} seconds. {consecutiveFailureCount} consecutive failures.", failedChangesCount, refreshTime, consecutiveFailures);
                }

                // Uses the manager-wide cancellation token rather than a per-call one. Success
                // here means the completion state was Succeeded, reported alongside the
                // failed-item count.
                await _postFullSyncHandler.CompleteOrRetry(subscriptionInfo.Subscription.FolderId, _driveType, subscriptionInfo.Subscription.StoreKey,
                    new SyncOutcome(fileCreationSucceededParentIds, folderCreationSucceededParentIds, isInitialSubscription, result.CompletionState == ApplyChangesToLocalResult.State.Succeeded, failedChangesCount),
                    _cancelSyncTaskTokenSource.Token);

                TriggerRefreshJobs(refreshTime, false);
                _syncManagerIntialSyncRunningCache.FinishProcessing(path);

                // The initial sync counts as complete only when it finished as Succeeded and no
                // single item failed.
                if (isInitialSubscription && result.CompletionState == ApplyChangesToLocalResult.State.Succeeded && failedChangesCount == 0)
                {
                    InitialSubscriptionSyncCompleted?.Invoke(new InitialSubscriptionSyncCompletedEventArgs(_driveType, subscriptionInfo.Subscription.SubscriptionName));
                    await _mediator.Publish(new InitialSubscriptionSyncCompleted(_driveType, subscriptionInfo.Subscription.SubscriptionName), _cancelSyncTaskTokenSource.Token).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Storage failures are reported and swallowed. Other errors are logged, and only
                // exceptions classed as programming errors are rethrown.
                if (ex is StorageException storageException)
                {
                    RaiseStorageFailureOccurred(storageException);
                    return;
                }

                _logger.Log(LogType.Error, ex, "ProcessRemoteSyncForSubscription encountered an error - aborting this sync...");

                if (ExceptionUtils.IsKnownProgrammingException(ex))
                    throw;
            }
            finally
            {
                // Runs on every exit, including the paused, modal and backoff returns, so
                // listeners can see a completed event without a matching started event.
                SubscriptionSyncingFromCloudCompleted?.Invoke(path);
            }
        }

        /// <summary>
        /// The failure count is clamped to the last table index, so every count past the end reuses
        /// the longest delay. Example: a table of four entries and seven failures uses index 3.
        /// </summary>
        private (int refreshDelay, int consecutiveFailures) CalculateRefreshSeconds(IFolderRelativePath path)
        {
            var consecutiveFailures = _consecutiveFailuresByPath.TryGetValue(path, out var f) ? f : 0;
            var idx = Math.Min(consecutiveFailures, _remoteSyncRefreshTimes.Length - 1);
            return (_remoteSyncRefreshTimes[idx], consecutiveFailures);
        }

        /// <summary>
        /// Compares the two collections without regard to order, using DiffRecord equality and
        /// hashing. Example: [x,y] and [y,x] are the same, while [x,x] and [x,y] fail the duplicate
        /// check.
        /// </summary>
        private static bool AreSameChanges(IReadOnlyCollection<DiffRecord> a, IReadOnlyCollection<DiffRecord> b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            if (a.Count != b.Count) return false;

            // If they are actual empty lists (not null), consider them same
            if (a.Count == 0) return true;

            var setA = new HashSet<DiffRecord>(a);
            if (setA.Count != a.Count) return false; // duplicates guard (optional)

            return setA.SetEquals(b);
        }

        private void JobProcessor_ManualSyncRequest(object sender, EventArgs e)
        {
            TriggerRemoteSync(null);
        }

        private void Authenticator_LoginStatusChanged(object sender, EventArgs e)
        {
            if (_authenticator.IsAuthenticated())
            {
                TriggerRemoteSync(null);
            }
        }

        private void ModalActivityReader_ModalActivityEnded(object sender, ModalActivityEndedEventArgs e)
        {
            // Only a non-Sync modal activity with a project scope triggers a sync, and only for
            // that subscription; remote sync returns early while a modal operation blocks applying
            // remote changes.
            if (e.Activity.ActivityId != ModalActivityIds.Sync && e.Activity.ProjectScope != null)
            {
                TriggerRemoteSync(e.Activity.ProjectScope.SubscriptionFolderPath);
            }
        }

        private void RemoteChangeApplier_DiffRefreshNeeded(object sender, DiffRefreshNeededEventArgs e)
        {
            TriggerRemoteSync(e.SubscriptionFolderPath);
        }

        /// <summary>
        /// Splits the changes into file and folder operations, then into updated objects
        /// (non-Delete) and removed ids (Delete). All four lists go to the store in one
        /// UpdateSharedState call with the commit hash. Non-Delete records whose object is not the
        /// matching SyncFile or SyncFolder are dropped by OfType. An empty input leaves the store
        /// untouched.
        /// </summary>
        internal async Task ApplyChangesToSharedAsync(IReadOnlyCollection<DiffRecord> changesToShared, ISubscriptionInfo subscriptionInfo, string sharedStateCommitHash)
        {
            if (!changesToShared.Any())
            {
                return;
            }
            var syncStoreAccess = subscriptionInfo.SyncStoreAccess;
            using (_logger.CreatePerformanceLog(
                       LogType.Debug,
                       "Attempting to apply {number} changes locally: Updating sync store shared state",
                       changesToShared.Count))
            {
                var fileOperations = changesToShared.Where(x => x.IsFileOperation).ToArray();
                var updatedFiles =
                    fileOperations.Where(x => x is not DiffRecord.Delete).Select(x => x.Object.SyncObject).OfType<SyncFile>()
                        .ToList();

                var removedFiles = fileOperations.Where(x => x is DiffRecord.Delete).Select(x => x.Object.SyncObject.Id)
                    .ToList();

                var folderOperations = changesToShared.Where(x => !x.IsFileOperation).ToArray();
                var updatedFolders = folderOperations.Where(x => x is not DiffRecord.Delete).Select(x => x.Object.SyncObject)
                    .OfType<SyncFolder>()
                    .ToList();
                var removedFolders = folderOperations.Where(x => x is DiffRecord.Delete).Select(x => x.Object.SyncObject.Id)
                    .ToList();
                syncStoreAccess.UpdateSharedState(updatedFiles, removedFiles, updatedFolders, removedFolders, sharedStateCommitHash);
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Resolves the subscription from its root path and delegates to the overload below.
        /// </summary>
        public Task RevertChangesToLocalAsync(IReadOnlyCollection<DiffRecord> changes, FileSystemPath subscriptionRoot)
        {
            var (_, subscriptionInfo) = GetSubscriptionInfoAndRelativePath(subscriptionRoot);
            return RevertChangesToLocalAsync(changes, subscriptionInfo);
        }

        /// <summary>
        /// Reverts changes on disk while holding the store lock. It resolves local paths for the
        /// changed items' parent folders, filters the changes against those paths, and applies them
        /// to disk grouped by parent. The local changes collected along the way are written back to
        /// the store in the finally block, still under the same lock.
        /// </summary>
        public async Task RevertChangesToLocalAsync(IReadOnlyCollection<DiffRecord> changes, ISubscriptionInfo subscriptionInfo)
        {
            if (!changes.Any())
            {
                return;
            }

            var syncStoreAccess = subscriptionInfo.SyncStoreAccess;
            var propertyCache = subscriptionInfo.PropertyCache;
            using var logger = _logger.CreatePerformanceLog(LogType.Debug, "Attempting to revert {number} changes locally.", changes.Count);
            var subscriptionRoot = new FileSystemPath(Path.Combine(_rootFolderPath, syncStoreAccess.SubscriptionPath.Value));

            var localChanges = new LocalChangesBuilder();

            // The lock is held for the rest of the method, including the finally block.
            using var lockedStore = syncStoreAccess.Store.LockStore(nameof(RevertChangesToLocalAsync));

            // Calculate the path of each change to be reverted (each change refers to an ID but we need the path)
            var parentFolderIds = changes
                .Select(x => x.Object.ParentSyncFolder)
                .WhereNotNull()
                .Distinct()
                .Select(x => new FileSystemId(x.Id, x.ProviderMetadata));

            var relativePaths = syncStoreAccess.FindLocalRelativePathsById(parentFolderIds, lockedStore);

            changes = FilterChangesWithLocalPaths(changes, relativePaths.ToDictionary(x => x.Key, x => x.Value));

            try
            {
                using (_logger.CreatePerformanceLog(LogType.Debug, "Attempting to revert {number} changes locally: Updating operating system", changes.Count))
                {
                    var itemStatuses = propertyCache
                        .GetPropertyInformation(changes.Select(x => x.Object.SyncObject.ToFileSystemId()));

                    // Grouping by parent id means each disk-apply call handles siblings within a
                    // single folder.
                    foreach (var diffRecordGroup in changes.GroupBy(
                                 x => x.Object.SyncObject.ParentId
                             ))
                    {
                        await _remoteChangeApplier.ApplyChangeListToDiskAsync(
                            syncStoreAccess.SubscriptionFolderId, subscriptionRoot, itemStatuses, localChanges, diffRecordGroup, true);
                    }

                    // Reverted create jobs stop tracking pending deletes for their item ids.
                    foreach (var change in changes)
                    {
                        var jobType = change.ToJobType();
                        if (jobType is JobType.CreateFile or JobType.CreateFolder)
                        {
                            subscriptionInfo.DeleteTracker.UntrackPendingDeleteById(change.Object.SyncObject.Id);
                        }
                    }

                    foreach (var change in changes)
                    {
                        var jobType = change.ToJobType();
                        if (jobType is JobType.CreateFile or JobType.CreateFolder)
                        {
                            subscriptionInfo.DeleteTracker.UntrackPendingDeleteById(change.Object.SyncObject.Id);
                        }
                    }
                }
            }
            finally
            {
                // Runs even when applying to disk throws, so the local changes recorded so far
                // still reach the store.
                ApplyLocalChanges(syncStoreAccess, localChanges, lockedStore);
            }
        }

        /// <summary>
        /// Pauses are counted: each call increments the count and the returned disposer decrements
        /// it, so nested pauses stay in effect until all of them are released.
        /// </summary>
        public IDisposable Pause()
        {
            _logger.Log(LogType.Warning, "Pausing SyncManager for path '{syncPath}'", _rootFolderPath.Value);
            Interlocked.Increment(ref _pausedCount);
            return new ActionDisposer(Unpause, false);
        }

        private void Unpause()
        {
            // Only releasing the last pause logs the resume and queues every subscription, so
            // changes skipped by the Paused check get processed.
            if (Interlocked.Decrement(ref _pausedCount) == 0)
            {
                _logger.Log(LogType.Warning, "Resuming SyncManager for path '{syncPath}'", _rootFolderPath.Value);
                TriggerRemoteSync(null);
            }
        }
    }

}
