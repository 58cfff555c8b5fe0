/*
 * Applies remote changes recorded in a subscription's sync store to the local disk, then writes
 * the outcome back into the store. ApplyRemoteChangesToLocalAsync narrows a freshly calculated
 * diff to the requested items and retries ApplyChangesToLocalAsync when the store changes
 * underneath it. ApplyChangesToLocalAsync drives ApplyChangesToLocalImplAsync, which orders diff
 * records as a dependency graph and feeds ready records, grouped by parent, to
 * ApplyChangeListToDiskAsync under a store lock, then commits the collected local changes. Each
 * group becomes typed commands that ChangeNotifyForCommandAsync routes to the change notifier, and
 * NotifyChangesCommand maps the results back to individual diff records. Progress is reported
 * through the remote-to-local cache, mediator notifications and the class events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine;
using SyncEngine.Model;
using Autodesk.Algorithms.Graphs;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.Notifications;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Utils;
using Melvitia.Common.Utilities.ExtensionMethods;
using MediatR;

namespace Melvitia.Core
{
    using ApplyChangesToLocalResult = SyncManager.ApplyChangesToLocalResult;
    using DiffRecordWithCompletion = SyncManager.DiffRecordWithCompletion;

    /// <summary>
    ///     Implementation of applying remote file changes to the local file system, including the manipulation of
    ///     the sync store as watch changes are accomplished.
    /// </summary>
    internal class RemoteToLocalWorkspaceChangeApplier : IRemoteToLocalWorkspaceChangeApplier, IRemoteToLocalWorkspaceChanges
    {
        /// <summary>
        /// Milliseconds between checks of the store's local commit hash while a batch is being
        /// applied; with 1000, a batch that has run for 1.2 s checks the hash before applying its
        /// next change set.
        /// </summary>
        private const int CommitCheckPeriodMs = 1000;
        /// <summary>
        /// Root folder that subscription paths and pending-scan paths are combined with to build
        /// absolute paths.
        /// </summary>
        private readonly FolderPath _rootFolderPath;
        private readonly ISyncOperations syncOperations;
        private readonly IRemoteToLocalCache remoteToLocalCache;
        /// <summary>
        ///     Notifier of remote changes to file system.
        /// </summary>
        private readonly IRemoteFileSystemChangeNotifier changeNotifier;
        /// <summary>
        ///     Filter for diff records depending on pending scans.
        /// </summary>
        private readonly IScanningDiffRecordFilter scanningDiffRecordFilter;
        /// <summary>
        ///     Logger used by <see cref="SyncManager"/>.
        /// </summary>
        private readonly ILogger logger;
        /// <summary>
        ///     MediatR publisher that raises typed events to interested subscribers.
        /// </summary>
        private readonly IMediator mediator;
        /// <summary>
        /// True until the first ApplyChangesToLocalAsync call finishes. It is read when
        /// SyncCompleted is built, so only that first call's event reports a first sync.
        /// </summary>
        private bool _isFirstSync;
        /// <summary>
        /// Subscription name from the most recent ApplyChangesToLocalAsync call, overwritten by
        /// each call and stamped onto every RemoteSyncActivity by RaiseActivity.
        /// </summary>
        private string _currentSubscriptionKey;

        public RemoteToLocalWorkspaceChangeApplier(
            IRemoteFileSystemSettings settings,
            ISyncOperations syncOperations,
            IRemoteToLocalCache remoteToLocalCache, 
            IRemoteFileSystemChangeNotifier changeNotifier,
            IScanningDiffRecordFilter scanningDiffRecordFilter,
            ILogger logger,
            IMediator mediator)
        {
            // Throws ArgumentNullException for settings both when settings itself is null and when
            // its RootFolderPath is null.
            _rootFolderPath = settings?.RootFolderPath ?? throw new ArgumentNullException(nameof(settings));
            this.syncOperations = syncOperations ?? throw new ArgumentNullException(nameof(syncOperations));
            this.remoteToLocalCache = remoteToLocalCache ?? throw new ArgumentNullException(nameof(remoteToLocalCache));
            this.changeNotifier = changeNotifier ?? throw new ArgumentNullException(nameof(changeNotifier));
            this.scanningDiffRecordFilter = scanningDiffRecordFilter ?? throw new ArgumentNullException(nameof(scanningDiffRecordFilter));
            // Keeps a context logger tagged SyncManager instead of the injected instance; a null
            // logger, or a null context logger, throws.
            this.logger = (logger?.CreateContextLogger(new[] { "SyncManager" }, null)) ?? throw new ArgumentNullException(nameof(logger));
            this.mediator = mediator ?? throw new ArgumentNullException(nameof(mediator));
            _isFirstSync = true;
        }

        /// <summary>
        /// Raised when a checkpoint finds that the store's local commit hash has changed, passing
        /// the subscription path so the diff for it can be recalculated.
        /// </summary>
        public event EventHandler<DiffRefreshNeededEventArgs> DiffRefreshNeeded;
        public event Action<SyncCompleted> SyncCompleted;
        /// <summary>
        /// Raised once per applied change set with the records that succeeded; the same object is
        /// also published through the mediator.
        /// </summary>
        public event Action<RemoteChangesAppliedToDisk> RemoteChangesAppliedToDisk;
        /// <summary>
        /// Raised for each command outcome, except reverting file deletes and reverting file
        /// modifies, which supply no callback.
        /// </summary>
        public event Action<Melvitia.Core.ActivityLogger.RemoteSyncActivity> RemoteSyncActivityOccurred;

        /// <summary>
        /// Attempts to apply remote changes for one particular item to local disk. Attempt will succeed only when it
        /// is safe to do so -- the item is not part of a complex change set which also includes conflicts, and
        /// there are no parent changes which must be applied to create the parent directory structure.
        /// </summary>
        /// <param name="subscription">Subscription containing the item to apply.</param>
        /// <param name="itemIds">Object IDs of items to apply.</param>
        /// <returns>The outcome of the attempt.</returns>
        public async Task<ApplyRemoteChangesToLocalResult> ApplyRemoteChangesToLocalAsync(
            ISubscriptionInfo subscription,
            IEnumerable<string> itemIds)
        {
            var syncStoreAccess = subscription.SyncStoreAccess;
            var retries = 0;
            SyncEngine.SyncOperations.ISyncTreesResponse change;
            // Each pass recalculates the diff from the store, so a retry after ShouldRecalculate
            // works against the store's current state.
            while (true)
            {
                change = syncStoreAccess.CalculateChanges();

                // Rebuilt on every pass, so itemIds is enumerated once per attempt.
                var requestedIds = new HashSet<SyncObjectId>(itemIds.Select(id => new SyncObjectId(id)));

                // A conflict whose remote side is any requested item blocks the whole request
                // before anything touches the disk.
                if (change.Conflicts.Any(x => requestedIds.Contains(x.Remote.Object.SyncObject.Id)))
                {
                    return ApplyRemoteChangesToLocalResult.ItemIdInConflict;
                }

                IGraph<DiffRecord> changeGraph = syncOperations.SortDiffRecordsAsGraph(change.ChangesToLocal);

                var remoteChanges = syncOperations.SortDiffRecords(changeGraph)
                                                  .Where(x => requestedIds.Contains(x.Object.SyncObject.Id))
                                                  .ToList();

                // In this graph a record's children are the records that must complete before it,
                // because ApplyChangesToLocalImplAsync waits for them. A requested record that
                // depends on any unrequested record therefore cannot be applied on its own.
                if (remoteChanges.Exists(r => changeGraph.GetChildren(r).Any(x => !requestedIds.Contains(x.Object.SyncObject.Id))))
                {
                    return ApplyRemoteChangesToLocalResult.DependencyNotMet;
                }

                // Checked after the dependency test, so requested ids that have no pending change
                // to local return NoChanges.
                if (!remoteChanges.Any())
                {
                    return ApplyRemoteChangesToLocalResult.NoChanges;
                }

                // Only the filtered records are applied, against the commit hash the diff was
                // calculated from, so the checkpoint can tell whether the store has changed since
                // then.
                var result = await ApplyChangesToLocalAsync(remoteChanges, (ObjectHash)change.LocalStateCommitHash, subscription)
                    .ConfigureAwait(false);

                // The guarded Succeeded case matches only when every item is complete. A Succeeded
                // result with any incomplete item falls to the plain Succeeded case and returns
                // ApplyLocalError.
                switch (result.CompletionState)
                {
                    // Local store was updated and committed, we're done.
                    case ApplyChangesToLocalResult.State.Succeeded
                        when result.ItemStatuses.All(x => x.IsComplete):
                        return ApplyRemoteChangesToLocalResult.Success;
                    // Local store was modified, need to recalculate & retry
                    case ApplyChangesToLocalResult.State.ShouldRecalculate:
                        // Post-increment: retries 0 through 4 continue, which allows at most six
                        // attempts; a sixth ShouldRecalculate returns ApplyLocalError.
                        if (retries++ < 5)
                        {
                            continue;
                        }
                        return ApplyRemoteChangesToLocalResult.ApplyLocalError;
                    // Something bad happened
                    case ApplyChangesToLocalResult.State.Succeeded:
                    case ApplyChangesToLocalResult.State.Failed:
                        return ApplyRemoteChangesToLocalResult.ApplyLocalError;
                    default:
                        throw new InvalidOperationException($"Did not handle result completion status: {result.CompletionState}");
                }
            }
        }

        /// <summary>
        /// Applies a change list, then refreshes the cache, publishes SyncCompleted and clears the
        /// first-sync flag, in that order, whatever completion state the apply step returned.
        /// </summary>
        public async Task<ApplyChangesToLocalResult> ApplyChangesToLocalAsync(
            IReadOnlyCollection<DiffRecord> changes,
            ObjectHash localStateCommitHash,
            ISubscriptionInfo subscriptionInfo)
        {
            // Set before any disk work, so every activity raised during this call carries this
            // subscription's name.
            _currentSubscriptionKey = subscriptionInfo.Subscription.SubscriptionName.Value;
            var syncStoreAccess = subscriptionInfo.SyncStoreAccess;
            // The configured root folder joined with the store's subscription path; command paths
            // and cache entries are built relative to it.
            var subscriptionRoot = new FileSystemPath(Path.Combine(_rootFolderPath, syncStoreAccess.SubscriptionPath.Value));

            var subscription = subscriptionInfo.Subscription;
            var (completionState, itemStatuses) = await ApplyChangesToLocalImplAsync(
                    changes, localStateCommitHash, subscriptionInfo, syncStoreAccess, subscription, subscriptionRoot)
                .ConfigureAwait(false);

            // Done with this current set of changes as well as applying to local, update the cache
            // with the remaining differences that needed to be applied to the local store.
            UpdateRemoteToLocalCache(itemStatuses, subscription, subscriptionRoot);

            // Done with all change sets, notify that sync is complete.
            await FireSyncCompletedEventAsync(subscription, subscriptionRoot).ConfigureAwait(false);

            // Cleared only after SyncCompleted has been published, so the first call's event still
            // carries true.
            if (_isFirstSync)
            {
                _isFirstSync = false;
            }

            return new ApplyChangesToLocalResult(completionState, itemStatuses);
        }

        /// <summary>
        /// Applies the changes in dependency order and returns the overall state plus one
        /// completion wrapper per graph vertex. The wrappers are returned even when processing
        /// stops early, so callers can see which records were never reached.
        /// </summary>
        private async Task<(ApplyChangesToLocalResult.State, IEnumerable<DiffRecordWithCompletion>)> ApplyChangesToLocalImplAsync(
            IReadOnlyCollection<DiffRecord> changes,
            ObjectHash localStateCommitHash,
            ISubscriptionInfo subscriptionInfo,
            ISyncStoreAccess syncStoreAccess,
            ISubscription subscription,
            FileSystemPath subscriptionRoot)
        {
            // Published even for an empty list, so subscribers see a count of zero before the
            // early return.
            await mediator.Publish(new BeforeApplyChangesToLocal(changes.Count)).ConfigureAwait(false);

            // An empty list returns no wrappers, which UpdateRemoteToLocalCache treats as nothing
            // left and clears the cache.
            if (!changes.Any())
                return (ApplyChangesToLocalResult.State.Succeeded, Array.Empty<DiffRecordWithCompletion>());

            IPropertyCache propertyCache = subscriptionInfo.PropertyCache;

            using var performanceLogger = logger.CreatePerformanceLog(
                LogType.Info,
                null,
                null,
                "Attempting to apply {number} changes locally, updating operating system.", changes.Count);

            // Get properties for all changes
            IReadOnlyDictionary<FileSystemId, FilePropertyInformation> itemStatuses = propertyCache
                .GetPropertyInformation(changes.Select(x => x.Object.SyncObject.ToFileSystemId()));

            // Newest commit this method knows about. CommitLocalChanges replaces it with the hash
            // returned by its own store update, so the checkpoint reacts only to commits made
            // elsewhere.
            var lastLocalCommitHash = localStateCommitHash;

            var stopProcessing = false;
            var checkpointStopwatch = new Stopwatch();

            // One wrapper per vertex holds that record's apply result; the same wrapper objects
            // are shared by allRecords' child lists and by the returned statuses.
            var changeGraph = syncOperations.SortDiffRecordsAsGraph(changes);
            var wrappers = changeGraph.GetVertices().ToDictionary(k => k, v => new DiffRecordWithCompletion(v));

            // We need the list of child diff records to be sorted like the main list
            // Using GetChildren breaks ordering so it's better to re-order the list here
            var allRecords = changeGraph.GetVertices().ToDictionary(
                k => k,
                v => changeGraph.GetChildren(v).Select(x => wrappers[x]).ToList());

            // Stays Succeeded unless a checkpoint requests a recalculation or a caught exception
            // marks the run Failed.
            var completionState = ApplyChangesToLocalResult.State.Succeeded;

            // A single lazy enumerator lives across batches. It reads allRecords, which the loop
            // below edits, so each new pass no longer sees records that have already been
            // processed.
            using var changeSetEnumerator = GetChangeSetGroups().GetEnumerator();

            // Set the remaining changes in the cache so users can see the queue
            remoteToLocalCache.SetRemainingChanges(subscription, wrappers.Values.ToRemainingChanges(subscriptionRoot));

            // Go through changes until all are complete or we hit the time checkpoint
            while (!stopProcessing)
            {
                // Collects the local changes of records that succeed in this batch; the finally
                // block below commits them to the store.
                var localChanges = new LocalChangesBuilder();

                // The store stays locked for the whole batch, including the awaited disk
                // operations, and is released only after the commit.
                using (var lockedStore = syncStoreAccess.Store.LockStore(nameof(ApplyChangesToLocalImplAsync)))
                {
                    var processedCount = 0;
                    checkpointStopwatch.Restart();

                    try
                    {
                        while (true)
                        {
                            // A set is fetched before the time check, so when the check stops
                            // processing, the set just fetched is left unapplied.
                            stopProcessing = !changeSetEnumerator.MoveNext();
                            if (stopProcessing)
                            {
                                // Done processing changes!
                                break;
                            }

                            // For example, once a batch has run for 1000 ms or more the hash is
                            // compared. An unchanged hash restarts the stopwatch, and the batch
                            // continues under the same lock.
                            if (checkpointStopwatch.ElapsedMilliseconds >= CommitCheckPeriodMs)
                            {
                                // Quietly recalculate changes if we have new local stuff to save.
                                // Don't briefly return out-of-date data.
                                var localCommitHash = lockedStore.GetLocalCommitHash();
                                if (!localCommitHash.Equals(lastLocalCommitHash))
                                {
                                    logger.Log(LogType.Info,
                                        "Local store was modified -- need to recheck store.");

                                    // Cancel processing & force a recalculate in the change watcher
                                    stopProcessing = true;
                                    // ApplyRemoteChangesToLocalAsync responds to this state by
                                    // recalculating the diff and retrying.
                                    completionState = ApplyChangesToLocalResult.State.ShouldRecalculate;
                                    DiffRefreshNeeded?.Invoke(
                                        this,
                                        new DiffRefreshNeededEventArgs(
                                            subscriptionInfo.SyncStoreAccess.SubscriptionPath));
                                    break;
                                }

                                checkpointStopwatch.Restart();
                            }

                            var changeSet = changeSetEnumerator.Current;

                            // isReverting is false here, so file deletes and file modifies raise
                            // activity and take the update path rather than the revert path.
                            var results = await ApplyChangeListToDiskAsync(
                                syncStoreAccess.SubscriptionFolderId, subscriptionRoot, itemStatuses, localChanges, changeSet,
                                false);

                            foreach (var diffApplyResult in results)
                            {
                                // Stores each result on the record's shared wrapper, the same
                                // object that appears in dependents' child lists and in the
                                // returned statuses.
                                wrappers[diffApplyResult.Key].Result = diffApplyResult.Value;
                            }

                            foreach (var diffRecord in changeSet)
                            {
                                processedCount++;
                                // Removing processed records keeps GetChangeSetGroups from
                                // yielding them again, whether they succeeded or failed.
                                allRecords.Remove(diffRecord);
                            }

                            // Set the remaining changes in the cache so users can see the queue
                            remoteToLocalCache.SetRemainingChanges(subscription, wrappers.Values.ToRemainingChanges(subscriptionRoot));

                            // Only records whose result reports success are listed in the event.
                            var changesApplied = results.Where(kvp => kvp.Value.Success).Select(kvp => kvp.Key).ToArray();
                            var changesAppliedEvent = new RemoteChangesAppliedToDisk(
                                (FileSystemId)syncStoreAccess.SubscriptionFolderId,
                                subscription.DriveType,
                                subscription.StoreKey,
                                changesApplied);

                            RemoteChangesAppliedToDisk?.Invoke(changesAppliedEvent);
                            await mediator.Publish(changesAppliedEvent).ConfigureAwait(false);
                        }
                    }
                    catch (Exception ex) when (!ExceptionUtils.IsKnownProgrammingException(ex))
                    {
                        // Known programming exceptions are excluded by the filter and propagate to
                        // the caller, although the finally block still commits. Any other
                        // exception ends processing with Failed.
                        logger.Log(LogType.Error, null, null, ex,
                            "An error occurred while applying changes to local, cancelling");
                        stopProcessing = true;
                        completionState = ApplyChangesToLocalResult.State.Failed;
                    }
                    finally
                    {
                        using (logger.CreatePerformanceLog(LogType.Info, null, null,
                                   "Checkpointing changes - {count} change sets. Final = {final}", processedCount, stopProcessing))
                        {
                            // Runs on every exit from the batch, whether by completion, checkpoint
                            // stop or exception, so disk changes already applied in this batch are
                            // recorded in the store.
                            CommitLocalChanges(localChanges, lockedStore);
                        }
                    }
                }

                if (!stopProcessing)
                {
                    // Avoid blocking the thread for a long period if we have a massive change queue
                    await Task.Yield();
                }
            }

            // Returns every wrapper, including records that were never reached, so the caller and
            // the cache can see the incomplete ones.
            return (completionState, wrappers.Values);

            // Yields ready records in passes. A record is ready when every child wrapper is
            // complete, and an empty child list counts as complete. Each pass snapshots the ready
            // records, groups them by parent id and yields the groups; records that become ready
            // mid-pass wait for the next pass. For example, if X lists Y as its only child, the
            // first pass yields Y, and X comes out in a later pass once Y's wrapper is complete. A
            // pass with nothing ready ends the sequence.
            IEnumerable<IGrouping<SyncObjectId, DiffRecord>> GetChangeSetGroups()
            {
                // Keep going until we've made all the changes
                while (true)
                {
                    var changeSetGroups = allRecords
                        .Where(
                            // We have changes and ALL these changes are already applied
                            r => r.Value.TrueForAll(x => x.IsComplete))
                        .Select(r => r.Key)
                        // We already created our parent folders so these changes can be applied without
                        // cross-referencing older changes later!
                        .ToLookup(r => r.Object.SyncObject.ParentId);

                    if (!changeSetGroups.Any())
                    {
                        // Done processing changes!
                        break;
                    }

                    foreach (var changeSetGroup in changeSetGroups)
                    {
                        yield return changeSetGroup;
                    }
                }
            }

            // Writes the batch's collected changes into the sync store through the locked store,
            // then assigns the returned local commit hash to the enclosing method's
            // lastLocalCommitHash.
            void CommitLocalChanges(LocalChangesBuilder builder, ISyncStoreActions store)
            {
                var currentFiles = builder.CurrentFiles;
                var currentFolders = builder.CurrentFolders;
                var deletedFiles = builder.DeletedFiles;
                var deletedFolders = builder.DeletedFolders;
                var changeCount = currentFiles.Count + currentFolders.Count + deletedFiles.Count + deletedFolders.Count;

                // An empty batch makes no store update, so lastLocalCommitHash keeps its previous
                // value.
                if (changeCount == 0)
                {
                    return;
                }

                // Only the first entries of each list are logged
                logger.Log(
                    LogType.Info,
                    new[]
                    {
                        new KeyValuePair<string, string>("CurrentFiles",
                            string.Join(Environment.NewLine, currentFiles.Take(50))),
                        new KeyValuePair<string, string>("CurrentFolders",
                            string.Join(Environment.NewLine, currentFolders.Take(50))),
                        new KeyValuePair<string, string>("DeletedFiles",
                            string.Join(Environment.NewLine, deletedFiles.Take(50).Select(x => x.Value))),
                        new KeyValuePair<string, string>("DeletedFolders",
                            string.Join(Environment.NewLine, deletedFolders.Take(50).Select(x => x.Value)))
                    },
                    $"Applied {changeCount} changes to local (file lists may be truncated)",
                    changeCount);

                using (logger.CreatePerformanceLog(LogType.Info, null, null,
                           "Applied {number} changes to local: Updating sync store shared state", changeCount))
                {
                    (lastLocalCommitHash, _) = syncStoreAccess.UpdateLocalAndSharedState(
                        currentFiles, deletedFiles, currentFolders, deletedFolders, store,
                        nameof(ApplyChangesToLocalImplAsync));
                }
            }
        }

        /// <summary>
        /// Clears the cache when the apply step returned no statuses, which happens for an empty
        /// change list. Otherwise it recomputes the remaining changes from the final statuses.
        /// </summary>
        private void UpdateRemoteToLocalCache(
            IEnumerable<DiffRecordWithCompletion> itemStatuses, ISubscription subscription, FileSystemPath subscriptionRoot)
        {
            if (!itemStatuses.Any())
            {
                // Successfully applied all remote changes.
                remoteToLocalCache.Clear(subscription);
            }
            else
            {
                remoteToLocalCache.SetRemainingChanges(subscription, itemStatuses.ToRemainingChanges(subscriptionRoot));
            }
        }

        /// <summary>
        /// Publishes through the mediator first, then raises the SyncCompleted event with the same
        /// arguments. The first-sync flag is read when those arguments are built.
        /// </summary>
        private async Task FireSyncCompletedEventAsync(ISubscription subscription, IFileSystemPath subscriptionRoot)
        {
            var eventArgs = new SyncCompleted(subscription, subscriptionRoot.Value, _isFirstSync);
            await mediator.Publish(eventArgs).ConfigureAwait(false);

            SyncCompleted?.Invoke(eventArgs);
        }

        /// <summary>
        ///     Update the file system, store, and property cache (burn disk).
        ///     Sends notifications for each step this is accomplished.
        /// </summary>
        /// <returns>A task and a dictionary of diffs and their results</returns>
        public async Task<IDictionary<DiffRecord, IApplyToDiskResult>> ApplyChangeListToDiskAsync(
            IFileSystemId subscriptionFolderId,
            Autodesk.Common.IO.FileSystemPath subscriptionRoot, 
            IReadOnlyDictionary<FileSystemId, FilePropertyInformation> itemStatuses,
            LocalChangesBuilder changes,
            IGrouping<SyncObjectId, DiffRecord> changeSet,
            bool isReverting
            )
        {
            // Each diff record becomes one typed command, and grouping by runtime type lets
            // several file creations in one set be merged below. ToList forces every conversion
            // before any command runs.
            var groupedRemoteChanges = changeSet
                .Select(x => x.ToDiffRecordCommand(
                    subscriptionRoot, subscriptionFolderId, itemStatuses, isReverting))
                .ToList()
                .ToLookup(x => x.GetType());

            var results = new Dictionary<DiffRecord, IApplyToDiskResult>();

            foreach (IGrouping<Type, LocalChangeCommand> changeCommands in groupedRemoteChanges)
            {
                // A group with more than one command whose first command is a FileCreatedCommand
                // is replaced by a single FilesCreatedCommand that reuses the first command's
                // parent path; ApplyChangesToLocalImplAsync passes sets that share one parent id.
                // For example, three file creations become one batch call carrying three remote
                // files and their diff records.
                IEnumerable<LocalChangeCommand> innerChangeCommands = changeCommands;

                // Scan all commands of type for grouping create files
                if (changeCommands.Count() > 1 &&
                    changeCommands.First() is FileCreatedCommand firstCommand)
                {
                    // Group all create files together in one command
                    innerChangeCommands = new FilesCreatedCommand(
                        firstCommand.ParentPath,
                        new List<RemoteFile>(
                            changeCommands.OfType<FileCreatedCommand>()
                                .Select(x => x.RemoteFile)),
                        new List<DiffRecord>(
                            changeCommands.OfType<FileCreatedCommand>()
                                .SelectMany(x => x.DiffRecords))
                    ).Yield(); // wrap this in an enumerable to make LINQ work a bit better
                }

                // A command succeeds or fails for all its records together: a pending scan on any
                // one of its records fails every record of that command.
                foreach (LocalChangeCommand changeCommand in innerChangeCommands)
                {
                    // Check all diff records to make sure there's no pending scans that shouldn't be changed
                    DiffRecord pendingScanRecord = changeCommand.DiffRecords.FirstOrDefault(r =>
                        scanningDiffRecordFilter.CheckDiffRecordHasPendingScan(r, subscriptionRoot));

                    if (pendingScanRecord != null)
                    {
                        // Pending scan, *do not apply this change* as it can result in data loss due to premature updates
                        // to the sync store.
                        var exception = new CantApplyRemoteChangeBecauseScanPendingException(Path.Combine(
                                _rootFolderPath, pendingScanRecord.Path)
                            .ToFileSystemPath());
                        // Every record of the skipped command gets a failure wrapping the same
                        // exception, and the loop moves on to the next command.
                        results.AddRange(CreateFailuresForAllResults(changeCommand.DiffRecords, exception));

                        continue;
                    }

                    // Commands run one at a time, and each is awaited before the next one starts.
                    var changeResults = await ChangeNotifyForCommandAsync(changeCommand);

                    // Add result for each record dirtied by Command
                    results.AddRange(changeResults);

                    // Keep the local changes of every record that was applied successfully
                    changes.UnionWith(changeResults
                        .Where(kvp => kvp.Value.Success)
                        .Select(kvp => kvp.Key.LocalChanges));
                }
            }

            return results;
        }

        /// <summary>
        ///     Get a command to call the change notifier for a local change.
        ///     Set the local change responsible for the output of this change notification.
        /// </summary>
        /// <param name="command">Local change command that we need notified of an event</param>
        /// <returns>Task that will return when the notifier is complete</returns>
        /// <exception cref="InvalidOperationException">Couldn't find command to process type</exception>
        private Task<Dictionary<DiffRecord, IApplyToDiskResult>> ChangeNotifyForCommandAsync(
            LocalChangeCommand command)
        {
            // Each command type starts its notifier call and supplies a callback that turns the
            // outcome into a RemoteSyncActivity; activity paths join parent and name with a
            // backslash. Reverting file deletes and reverting file modifies pass a null callback
            // and raise no activity. File updates and reverts are synchronous calls wrapped in
            // Task.FromResult, so any exception they throw is raised here instead of being turned
            // into a failure by NotifyChangesCommand. Any other command type throws
            // InvalidOperationException.
            return command switch
            {
                FolderCreatedCommand c => NotifyChangesCommand(c, changeNotifier.OnFolderCreatedAsync(c.ParentPath, c.RemoteFolder),
                    result => RaiseActivity(Melvitia.Core.ActivityLogger.RemoteSyncActivityOperation.Create,
                        c.ParentPath.Value + "\\" + c.RemoteFolder.Name.Value,
                        Melvitia.Core.ActivityLogger.RemoteSyncActivityItemType.Folder,
                        result,
                        null)),
                FileCreatedCommand c => NotifyChangesCommand(c, changeNotifier.OnFileCreatedAsync(c.ParentPath, c.RemoteFile),
                    result => RaiseActivity(Melvitia.Core.ActivityLogger.RemoteSyncActivityOperation.Create,
                        c.ParentPath.Value + "\\" + c.RemoteFile.Name.Value,
                        Melvitia.Core.ActivityLogger.RemoteSyncActivityItemType.File,
                        result,
                        null)),
                FilesCreatedCommand c => NotifyChangesCommand(c, changeNotifier.OnItemsCreatedAsync(c.ParentPath, c.RemoteFiles),
                    (item, result) => RaiseActivity(Melvitia.Core.ActivityLogger.RemoteSyncActivityOperation.Create,
                        c.ParentPath.Value + "\\" + item.Name.Value,
                        Melvitia.Core.ActivityLogger.RemoteSyncActivityItemType.File,
                        result,
                        null)),
                FolderDeletedCommand c => NotifyChangesCommand(c, changeNotifier.OnFolderDeletedAsync(c.ObjectPath, false, false),
                    result => RaiseActivity(Melvitia.Core.ActivityLogger.RemoteSyncActivityOperation.Delete,
                        c.ObjectPath.Value,
                        Melvitia.Core.ActivityLogger.RemoteSyncActivityItemType.Folder,
                        result,
                        null)),
                FileDeletedCommand c => NotifyChangesCommand(
                    c, changeNotifier.OnFileDeletedAsync(c.ObjectPath, c.IsReverting, c.RemoteFile),
                    c.IsReverting ? null : result => RaiseActivity(Melvitia.Core.ActivityLogger.RemoteSyncActivityOperation.Delete,
                        c.ObjectPath.Value,
                        Melvitia.Core.ActivityLogger.RemoteSyncActivityItemType.File,
                        result,
                        null)),
                FolderMovedCommand c => NotifyChangesCommand(
                    c, changeNotifier.OnFolderMovedAsync(c.FolderPath, c.OriginalFolderPath, c.RemoteFolder),
                    result => RaiseActivity(Melvitia.Core.ActivityLogger.RemoteSyncActivityOperation.Move,
                        c.FolderPath.Value,
                        Melvitia.Core.ActivityLogger.RemoteSyncActivityItemType.Folder,
                        result,
                        c.OriginalFolderPath.Value)),
                FileMovedCommand c => NotifyChangesCommand(
                    c, changeNotifier.OnFileMovedAsync(c.FilePath, c.OriginalFilePath, c.RemoteFile),
                    result => RaiseActivity(Melvitia.Core.ActivityLogger.RemoteSyncActivityOperation.Move,
                        c.FilePath.Value,
                        Melvitia.Core.ActivityLogger.RemoteSyncActivityItemType.File,
                        result,
                        c.OriginalFilePath.Value)),
                FileModifiedCommand c => NotifyChangesCommand(
                    c, c.IsReverting
                        ? Task.FromResult(changeNotifier.OnFileReverted(c.FilePath, c.RemoteFile, c.ContentsChanged))
                        : Task.FromResult(changeNotifier.OnFileUpdated(c.FilePath, c.RemoteFile, c.ContentsChanged)),
                    c.IsReverting ? null : applyResult => RaiseActivity(Melvitia.Core.ActivityLogger.RemoteSyncActivityOperation.Update,
                        c.FilePath.Value,
                        Melvitia.Core.ActivityLogger.RemoteSyncActivityItemType.File,
                        applyResult,
                        null)),
                _ => throw new InvalidOperationException(
                    "No notification handler for command of type " + command.GetType().FullName)
            };
        }

        /// <summary>
        /// Builds the activity from the outcome: the success flag comes from the result, the
        /// exception only when the result is a failure result, and the subscription name from the
        /// value kept by ApplyChangesToLocalAsync.
        /// </summary>
        private void RaiseActivity(
            Melvitia.Core.ActivityLogger.RemoteSyncActivityOperation operation,
            string path,
            Melvitia.Core.ActivityLogger.RemoteSyncActivityItemType itemType,
            IApplyToDiskResult result,
            string sourcePath = null)
        {
            var exception = (result as IApplyToDiskFailureResult)?.Exception;
            RemoteSyncActivityOccurred?.Invoke(new Melvitia.Core.ActivityLogger.RemoteSyncActivity(
                operation,
                path,
                sourcePath,
                itemType,
                result.Success,
                exception,
                _currentSubscriptionKey));
        }

        /// <summary>
        /// Maps every record to its own Failure, all of them carrying the same exception instance.
        /// </summary>
        private static Dictionary<DiffRecord, IApplyToDiskResult> CreateFailuresForAllResults(
            IEnumerable<DiffRecord> records, Exception ex)
        {
            return records.ToDictionary(
                k => k, v => (IApplyToDiskResult)new ApplyToDiskResult.Failure(ex));
        }


        /// <summary>
        /// Awaits a notifier call that yields one result for the whole command. On an exception the
        /// callback still receives a Failure and every record gets a failure; on success every
        /// record of the command maps to the same result instance.
        /// </summary>
        private static async Task<Dictionary<DiffRecord, IApplyToDiskResult>> NotifyChangesCommand(
            LocalChangeCommand c, Task<IApplyToDiskResult> task, Action<IApplyToDiskResult> onResult)
        {
            IApplyToDiskResult result;

            try
            {
                result = await task;
            }
            catch (Exception e)
            {
                var failure = new ApplyToDiskResult.Failure(e);
                onResult?.Invoke(failure);
                return CreateFailuresForAllResults(c.DiffRecords, e);
            }

            onResult?.Invoke(result);
            return c.DiffRecords.ToDictionary(k => k, v => result);
        }

        /// <summary>
        /// Awaits a batch notifier call that returns one result per remote item and matches the
        /// results back to diff records by name, ignoring case. An exception fails every record and
        /// raises no per-item activity. For example, results for a.txt and B.txt match records
        /// named A.TXT and b.txt, while a record named c.txt with no result gets a Failure wrapping
        /// InvalidOperationException and raises no activity.
        /// </summary>
        private static async Task<Dictionary<DiffRecord, IApplyToDiskResult>> NotifyChangesCommand(
            LocalChangeCommand c,
            Task<Dictionary<IRemoteFileSystemItem, IApplyToDiskResult>> task,
            Action<IRemoteFileSystemItem, IApplyToDiskResult> onItemResult)
        {
            Dictionary<IRemoteFileSystemItem, IApplyToDiskResult> results;

            try
            {
                results = await task;
            }
            catch (Exception e)
            {
                return CreateFailuresForAllResults(c.DiffRecords, e);
            }

            var lookup = results.ToDictionary(
                k => k.Key.Name.Value, v => (v.Key, v.Value), StringComparer.OrdinalIgnoreCase);

            return c.DiffRecords.ToDictionary(k => k, v =>
            {
                if (lookup.TryGetValue(v.Object.SyncObject.Name, out (IRemoteFileSystemItem, IApplyToDiskResult) result))
                {
                    // onItemResult is invoked without a null check; the FilesCreatedCommand
                    // branch, its only caller here, always supplies a callback.
                    onItemResult.Invoke(result.Item1, result.Item2);
                    return result.Item2;
                }

                return (IApplyToDiskResult) new ApplyToDiskResult.Failure(new InvalidOperationException(
                    $"Did not receive result for {v.Object.SyncObject.Name}"));
            });
        }
    }
}
