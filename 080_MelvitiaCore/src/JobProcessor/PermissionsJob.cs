/*
 * Sets each synced file in a subscription's workspace to read-only or writable, based on stored
 * folder permissions and on file locks. RunJobWorkAsync checks the modal-activity gate and holds a
 * modal activity for the whole run. It then loads the permission records and walks a read-locked
 * snapshot of the sync store to gather files and a folder-id-to-relative-path map. From these it
 * builds a permission tree, passes it to the evaluator, reads lock states and sets each file's
 * attribute in parallel. The per-item results become stats kept in _completedStats for analytics,
 * and ProcessPermissionsPassResultAsync marks fully covered folders as applied before throwing a
 * retryable ExpectedException for any incomplete or failed pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.JobCommands;
using Melvitia.Core.JobHistorian;
using Melvitia.Core.Permissions;
using Melvitia.Core.Permissions.Persistence;
using Melvitia.Core.Permissions.Tree;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Utils;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
using SyncEngine.Model.Store;

namespace Melvitia.Core.JobProcessor
{
    internal sealed partial class PermissionsJob : Job
    {
        /// <summary>
        /// A single shared instance serves every job because its texts come only from resources;
        /// the title provider is per instance because it formats in the subscription name.
        /// </summary>
        private static readonly DescriptionProvider _descriptionProvider = new DescriptionProvider();
        private readonly TitleProvider _titleProvider;

        /// <summary>
        /// Mode chooses between a full-root walk and an affected-subtrees walk; in the latter,
        /// ChangedFolderIds name the folders whose subtrees get their files collected and marked.
        /// </summary>
        private readonly PermissionApplyRequest _applyRequest;
        private readonly IPermissionsManager _permissionsManager;
        private readonly IPermissionTreeBuilder _treeBuilder;
        private readonly IPermissionEvaluator _evaluator;
        private readonly IFileAttributeSetter _fileAttributeSetter;
        private readonly IDriveSettings _driveSettings;
        /// <summary>
        /// The constructor does not check this for null; CollectSyncedItems treats a null store as
        /// unavailable, which ends the pass with a SyncStoreEmpty outcome and an immediate retry.
        /// </summary>
        private readonly ISyncStore _syncStore;
        /// <summary>
        /// Supplies the lock status per file id; a file locked by others is forced read-only
        /// whatever its folder permission says.
        /// </summary>
        private readonly ILockCache _lockCache;
        /// <summary>
        /// Consulted once at the start of a run to decide whether the permissions workflow may
        /// proceed.
        /// </summary>
        private readonly IModalActivityReader _modalActivityReader;
        /// <summary>
        /// Opens a modal activity scope that stays held until RunJobWorkAsync returns.
        /// </summary>
        private readonly IModalActivityWriter _modalActivityWriter;
        private readonly Autodesk.Common.Logging.ILogger _logger;

        /// <summary>
        /// Stays at its default of all zeros until a run reaches the tally step, so GetAnalytics
        /// reports zeros for a run that found no permissions or failed earlier.
        /// </summary>
        private PermissionApplyStats _completedStats;

        /// <summary>
        /// The null-coalescing throws in the base call run before the body, because
        /// GetWorkspacePath dereferences driveSettings and subscription there; the job hash is
        /// built from the subscription folder's unique id, so each subscription has exactly one
        /// permissions job identity.
        /// </summary>
        public PermissionsJob(
            ISubscription subscription,
            PermissionApplyRequest applyRequest,
            IPermissionsManager permissionsManager,
            IPermissionTreeBuilder treeBuilder,
            IPermissionEvaluator evaluator,
            IFileAttributeSetter fileAttributeSetter,
            IDriveSettings driveSettings,
            ISyncStore syncStore,
            ILockCache lockCache,
            IModalActivityReader modalActivityReader,
            IModalActivityWriter modalActivityWriter,
            Func<IEnumerable<IJob>> dependencies,
            Autodesk.Common.Logging.ILogger logger)
            : base(
                JobFamily.Permissions,
                JobType.ApplyPermissions,
                GetWorkspacePath(driveSettings ?? throw new ArgumentNullException(nameof(driveSettings)), subscription ?? throw new ArgumentNullException(nameof(subscription))),
                new ObjectHash($"Permissions-{subscription.FolderId.UniqueId}"),
                null,
                dependencies,
                subscription)
        {
            // Null subscription and driveSettings have already thrown in the base call, so these
            // checks repeat them; applyRequest, syncStore, lockCache and both modal activity
            // dependencies are stored without a check.
            Check.IsNotNull(subscription, nameof(subscription));
            Check.IsNotNull(permissionsManager, nameof(permissionsManager));
            Check.IsNotNull(treeBuilder, nameof(treeBuilder));
            Check.IsNotNull(evaluator, nameof(evaluator));
            Check.IsNotNull(fileAttributeSetter, nameof(fileAttributeSetter));
            Check.IsNotNull(driveSettings, nameof(driveSettings));
            Check.IsNotNull(logger, nameof(logger));

            _applyRequest = applyRequest;
            _permissionsManager = permissionsManager;
            _treeBuilder = treeBuilder;
            _evaluator = evaluator;
            _fileAttributeSetter = fileAttributeSetter;
            _driveSettings = driveSettings;
            _syncStore = syncStore;
            _lockCache = lockCache;
            _modalActivityReader = modalActivityReader;
            _modalActivityWriter = modalActivityWriter;
            _titleProvider = new TitleProvider(subscription.SubscriptionName.Value);

            // Log entries from this job go through a context logger tagged with the permissions
            // tag.
            _logger = logger.CreateContextLogger(Tags.Permissions);

            AddOrUpdateCommand(new GoToFolderJobCommand(this, true));
        }

        /// <summary>
        /// Permits running alongside other jobs; mutual exclusion with other modal workflows comes
        /// from the activity gate in RunJobWorkAsync instead.
        /// </summary>
        public override bool AllowsParallelExecution => true;

        public override string GetTitle() => _titleProvider.GetJobText(this);

        public override string GetDescription() => _descriptionProvider.GetJobText(this);

        public override string ToString() => $"Apply permissions for subscription: {Subscription.SubscriptionName.Value}";

        /// <summary>
        /// Returns null, so no historical record is produced for this job.
        /// </summary>
        public override IHistoricalJob Archive() => default(IHistoricalJob);

        /// <summary>
        /// At start only the job name and drive type are reported; at the end the four counts come
        /// from _completedStats, which is set before result processing, so they are present even
        /// when that step throws.
        /// </summary>
        public override JobAnalyticsData GetAnalytics(bool isStart)
        {
            JobAnalyticsData analyticsData = new JobAnalyticsData(nameof(PermissionsJob), Subscription.DriveType);
            if (isStart)
            {
                return analyticsData;
            }

            analyticsData.AddCustomMetric(AnalyticsCustomMetrics.PermissionsTotal, _completedStats.TotalItems);
            analyticsData.AddCustomMetric(AnalyticsCustomMetrics.PermissionsApplied, _completedStats.AppliedCount);
            analyticsData.AddCustomMetric(AnalyticsCustomMetrics.PermissionsErrors, _completedStats.ErrorCount);
            analyticsData.AddCustomMetric(AnalyticsCustomMetrics.PermissionsSkipped, _completedStats.SkippedCount);
            return analyticsData;
        }

        /// <summary>
        /// Order in which the job's commands are presented, with a separator between the retry and
        /// go-to-folder entries.
        /// </summary>
        protected override IReadOnlyList<JobCommandId> GetOrderedCommandIds() => new List<JobCommandId>
        {
            JobCommandId.RetryPermissionsError,
            JobCommandId.Separator,
            JobCommandId.GoToFolder,
        };

        /// <summary>
        /// Runs load, collect, build and apply in sequence, then hands the tallies to
        /// ProcessPermissionsPassResultAsync; the numbered log steps follow this order, and
        /// cancellation is checked between them.
        /// </summary>
        protected override async Task RunJobWorkAsync(CancellationToken cancellationToken)
        {
            // Nothing has been acquired yet at this point, so a blocked run simply fails with
            // outcome None and is retried as a new job immediately.
            if (!_modalActivityReader.CanExecuteWorkflow(WorkflowIds.Permissions, Subscription))
            {
                throw new ExpectedException(
                    string.Format(CultureInfo.CurrentCulture, Resources.PermissionsJob_BlockedByOtherActivity, Subscription.SubscriptionName.Value),
                    RetryOption.RetryAsNew,
                    RetryInterval.Immediate,
                    innerException: null,
                    jobName: nameof(PermissionsJob),
                    outcome: PermissionsJobOutcome.None.ToString(),
                    link: null,
                    severity: SeverityLevel.Elevated);
            }

            using IDisposable activityScope = await _modalActivityWriter
                .StartModalActivityBlockingAsync(ModalActivityIds.Permissions, Subscription)
                .ConfigureAwait(false);

            // The stopwatch is never reset, so each step's log shows the total time since loading
            // began rather than that step's own duration.
            Stopwatch stopwatch = Stopwatch.StartNew();

            IReadOnlyList<PermissionDbModel> permissions;
            // Storage failures while loading become a retryable ExpectedException that keeps the
            // StorageException as its inner exception.
            try
            {
                permissions = await _permissionsManager
                    .GetPermissionsAsync(Subscription.DriveType, Subscription.StoreKey, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (StorageException storageException)
            {
                throw CreateStorageExpectedException(storageException, Subscription.SubscriptionName.Value);
            }

            _logger.Log(LogType.Verbose, "Step 1 complete - loaded {permissionCount} permissions in {elapsedMs}ms", permissions.Count, stopwatch.ElapsedMilliseconds);

            // With no permission records the run returns normally: nothing is marked, no exception
            // is raised and _completedStats stays at zero.
            if (permissions.Count == 0)
            {
                _logger.Log(LogType.Info, "No permissions found for subscription {subscriptionName} — skipping", Subscription.SubscriptionName.Value);
                return;
            }

            // A cancellation checkpoint before the sync store walk, which also checks the token on
            // every folder it pops.
            cancellationToken.ThrowIfCancellationRequested();

            // Step 3: collect items and folder mappings.
            CollectSyncedItemsResult collected = CollectSyncedItems(_applyRequest, permissions, cancellationToken);
            _logger.Log(LogType.Verbose, "Step 3 complete - {mode}: collected {itemCount} items and {folderCount} folder mappings in {elapsedMs}ms", _applyRequest.Mode, collected.Items.Count, collected.FolderIdToRelativePath.Count, stopwatch.ElapsedMilliseconds);

            cancellationToken.ThrowIfCancellationRequested();

            // Step 4: build the tree + refresh evaluator cache.
            IPermissionTree tree = _treeBuilder.Build(permissions, collected.FolderIdToRelativePath);
            // The evaluator receives the freshly built tree under the subscription's folder id,
            // together with the folder mapping from this walk.
            _evaluator.SetTree(Subscription.FolderId, tree, collected.FolderIdToRelativePath);
            _logger.Log(LogType.Verbose, "Step 4 complete - built permission tree and refreshed evaluator cache in {elapsedMs}ms", stopwatch.ElapsedMilliseconds);
            // File id to lock information; ids missing from it are treated as unlocked by
            // ApplyPermissionToItem.
            IDictionary<string, IFileLockInformation> lockStatuses;
            try
            {
                // All collected file ids are queried in one call; a storage failure here defers
                // the whole pass, because no attribute has been changed yet.
                lockStatuses = _lockCache.GetLockInformation(collected.Items.Select(item => item.fileId));
            }
            catch (StorageException cacheStorageException)
            {
                _logger.Log(LogType.Warning, Tags.Permissions, Array.Empty<KeyValuePair<string, string>>(), (Exception)cacheStorageException, "Failed to read lock statuses for subscription {subscriptionName}; deferring permission application for retry", Subscription.SubscriptionName.Value);
                throw CreateStorageExpectedException(cacheStorageException, Subscription.SubscriptionName.Value);
            }

            // Step 5: apply to each file in parallel.
            List<(PermissionItemResult result, string folderId)> results;
            try
            {
                // Each item is independent and ApplyPermissionToItem maps the expected file-system
                // exceptions to results, so only other exceptions end the query; output order does
                // not matter because the results are only counted and grouped.
                results = collected.Items
                    .AsParallel()
                    .WithCancellation(cancellationToken)
                    .WithDegreeOfParallelism(MaxDegreeOfParallelism)
                    .Select(item => (
                        result: ApplyPermissionToItem(item.localPath, item.parentFolderRelativePath, tree, lockStatuses, item.fileId),
                        folderId: item.folderId))
                    .ToList();
            }
            catch (AggregateException aggregateException)
            {
                // The first inner exception is rethrown with its original stack, so callers see
                // its real type instead of an AggregateException; the bare throw after it never
                // runs and only lets results count as assigned after the catch.
                Exception innerException = aggregateException.Flatten().InnerException ?? aggregateException;
                ExceptionDispatchInfo.Capture(innerException).Throw();
                throw;
            }

            // Each item has exactly one result, so the counts sum to the item total; for example
            // Success, Skipped, IOException and UnauthorizedAccess give applied 1, skipped 1,
            // errors 2.
            int applied = results.Count(r => r.result == PermissionItemResult.Success);
            int skipped = results.Count(r => r.result == PermissionItemResult.Skipped);
            int errors = results.Count(r => r.result == PermissionItemResult.UnauthorizedAccess || r.result == PermissionItemResult.IOException);
            bool hadUnauthorizedAccess = results.Any(r => r.result == PermissionItemResult.UnauthorizedAccess);
            bool hadIOError = results.Any(r => r.result == PermissionItemResult.IOException);

            // The folder id on each result is the file's nearest explicit-permission ancestor, not
            // its immediate parent, so one skipped or failed file keeps that ancestor from being
            // marked applied.
            var foldersWithFailures = new HashSet<string>(
                results
                    .Where(r => r.result != PermissionItemResult.Success)
                    .Select(r => r.folderId),
                StringComparer.Ordinal);

            // Folders whose subtree could not be read during this pass are
            // excluded from the mark-applied call below.
            foreach (var unreachable in collected.UnreachableSubtreeAncestors)
            {
                // A folder can be recorded as unreachable even when all of its reachable files
                // succeeded; adding it here still blocks its mark-applied.
                foldersWithFailures.Add(unreachable);
            }

            _logger.Log(LogType.Verbose, "Step 5 complete - {mode}: applied permissions to {itemCount} items in parallel in {elapsedMs}ms", _applyRequest.Mode, collected.Items.Count, stopwatch.ElapsedMilliseconds);

            // The final summary reports the cumulative duration of the whole pass.
            stopwatch.Stop();
            _logger.Log(LogType.Info,
                "Permission pass complete for {subscriptionName}: {applied}/{total} files, {errors} errors, {skipped} skipped, duration {elapsedMs}ms",
                Subscription.SubscriptionName.Value,
                applied,
                collected.Items.Count,
                errors,
                skipped,
                stopwatch.ElapsedMilliseconds);

            var stats = new PermissionApplyStats(
                AppliedCount: applied,
                ErrorCount: errors,
                SkippedCount: skipped,
                HadUnauthorizedAccess: hadUnauthorizedAccess,
                HadIOError: hadIOError,
                TotalItems: collected.Items.Count);

            // Stored before result processing so analytics keep the counts even when that step
            // throws an ExpectedException.
            _completedStats = stats;

            // In root mode the walk's folder map covers every folder reached; in affected mode it
            // still covers all folders, because subfolders are always pushed.
            await ProcessPermissionsPassResultAsync(stats, collected.SyncStoreUnavailable, permissions, foldersWithFailures, collected.FolderIdToRelativePath, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Persists progress first by marking eligible folders applied, then raises at most one
        /// ExpectedException, checking in this fixed order: no items, workspace changed, access
        /// denied, I/O error; with none of them true, the method returns and the job completes.
        /// </summary>
        private async Task ProcessPermissionsPassResultAsync(
            PermissionApplyStats stats,
            bool syncStoreUnavailable,
            IReadOnlyList<PermissionDbModel> permissions,
            IReadOnlyCollection<string> foldersWithFailures,
            IReadOnlyDictionary<string, string> visitedFolders,
            CancellationToken cancellationToken)
        {
            // In affected-subtrees mode an empty walk is not counted as no items processed; only
            // an unavailable store is.
            bool isAffectedSubtreesMode = _applyRequest.Mode == PermissionApplyMode.AffectedSubtrees;

            // A pass is counted as "no items processed" when:
            // - the sync store was unavailable; or
            // - the root-mode walk reached no folders at all (visitedFolders empty) and produced no item results.
            bool noItemsProcessed = syncStoreUnavailable
                || (!isAffectedSubtreesMode
                    && visitedFolders.Count == 0
                    && stats.AppliedCount == 0
                    && stats.ErrorCount == 0
                    && stats.SkippedCount == 0);

            // "Workspace changed during application" is signalled by any per-item Skipped
            // result. Per-item Skipped covers FileNotFoundException (and DirectoryNotFoundException)
            // raised by SetReadOnly while we iterated the sync store snapshot — i.e. files that
            // are no longer on disk. A file deleted externally therefore marks the pass
            // incomplete and the job retries.
            bool workspaceChangedDuringProcessing = stats.SkippedCount > 0;

            // Kept separate from the error count so access-denied and I/O failures can get
            // different retry options.
            bool hasAccessDeniedFailures = stats.HadUnauthorizedAccess;
            bool hasTransientIOFailures = stats.HadIOError;

            if (!noItemsProcessed)
            {
                // Candidates are narrowed to folders the walk reached, then to those with no
                // failure; for example permissions on A, B and C, a walk that visited A and B, and
                // a failed file under B mark only A.
                HashSet<string> intendedFolders = GetIntendedFolders(permissions);
                intendedFolders.RemoveWhere(id => !visitedFolders.ContainsKey(id));
                intendedFolders.ExceptWith(foldersWithFailures);

                if (intendedFolders.Count > 0)
                {
                    // Permission records must have distinct folder ids, or ToDictionary throws;
                    // the lookup below always succeeds because every intended folder came from
                    // these records.
                    Dictionary<string, CanonicalFilePermission> levelByFolderId = permissions
                        .ToDictionary(p => p.FolderId, p => p.PermissionLevel, StringComparer.Ordinal);

                    List<AppliedFolderPermission> markRequests = intendedFolders
                        .Select(folderId => new AppliedFolderPermission(folderId, levelByFolderId[folderId]))
                        .ToList();

                    try
                    {
                        // Folders are marked even when the checks below then fail the pass, so
                        // folders that fully succeeded are not reported as pending again.
                        await _permissionsManager.MarkPermissionsAppliedAsync(
                            Subscription.DriveType,
                            Subscription.StoreKey,
                            markRequests,
                            cancellationToken).ConfigureAwait(false);
                    }
                    catch (StorageException storageException)
                    {
                        _logger.Log(LogType.Warning, Tags.Permissions, Array.Empty<KeyValuePair<string, string>>(), (Exception)storageException, "Failed to mark permissions applied for {folderCount} folders. Storage error: {errorMessage}", markRequests.Count, ((Exception)storageException).Message);
                        throw CreateStorageExpectedException(storageException, Subscription.SubscriptionName.Value);
                    }
                }
                else
                {
                    // No folders are marked in this case, but the outcome checks below still run.
                    _logger.Log(LogType.Verbose, "No folders eligible for mark-applied in this pass — every folder had at least one failure or skip");
                }
            }

            // Covers a null store, an empty store commit, and a root-mode walk that reached no
            // folder at all.
            if (noItemsProcessed)
            {
                _logger.Log(LogType.Warning, "No items were processed for subscription {subscriptionName} - treating as incomplete pass. Sync store unavailable: {syncStoreUnavailable}", Subscription.SubscriptionName.Value, syncStoreUnavailable);

                throw new ExpectedException(
                    string.Format(CultureInfo.CurrentCulture, Resources.PermissionsJob_SyncStoreEmpty, Subscription.SubscriptionName.Value),
                    RetryOption.RetryAsNew,
                    RetryInterval.Immediate,
                    innerException: null,
                    jobName: nameof(PermissionsJob),
                    outcome: PermissionsJobOutcome.SyncStoreEmpty.ToString(),
                    link: null,
                    severity: SeverityLevel.Elevated);
            }

            // Checked after the no-items case, so an empty pass never reports workspace changed.
            if (workspaceChangedDuringProcessing)
            {
                _logger.Log(LogType.Warning, "Workspace changed during permission application for subscription {subscriptionName} — {skippedCount} items were skipped due to missing files. Treating as incomplete pass.", Subscription.SubscriptionName.Value, stats.SkippedCount);

                throw new ExpectedException(
                    string.Format(CultureInfo.CurrentCulture, Resources.PermissionsJob_WorkspaceChanged, Subscription.SubscriptionName.Value),
                    RetryOption.RetryAsNew,
                    RetryInterval.Immediate,
                    innerException: null,
                    jobName: nameof(PermissionsJob),
                    outcome: PermissionsJobOutcome.WorkspaceChanged.ToString(),
                    link: null,
                    severity: SeverityLevel.Elevated);
            }

            // Unlike the other outcomes, this one retries the original job after the normal
            // interval at critical severity, and it takes precedence over I/O errors when both
            // occurred.
            if (hasAccessDeniedFailures)
            {
                _logger.Log(LogType.Error, "Access denied errors encountered during permission application for subscription {subscriptionName} — treating as failed pass. These errors require user investigation and are not auto-retryable.", Subscription.SubscriptionName.Value);

                throw new ExpectedException(
                    string.Format(CultureInfo.CurrentCulture, Resources.PermissionsJob_AccessDenied, Subscription.SubscriptionName.Value),
                    RetryOption.RetryAsOriginal,
                    RetryInterval.Normal,
                    innerException: null,
                    jobName: nameof(PermissionsJob),
                    outcome: PermissionsJobOutcome.AccessDenied.ToString(),
                    link: null,
                    severity: SeverityLevel.Critical);
            }

            // Reached only when there were no skips and no access-denied results.
            if (hasTransientIOFailures)
            {
                _logger.Log(LogType.Warning, "I/O errors encountered during permission application for subscription {subscriptionName} — treating as incomplete pass. These errors are often caused by file locks and are auto-retryable.", Subscription.SubscriptionName.Value);

                throw new ExpectedException(
                    string.Format(CultureInfo.CurrentCulture, Resources.PermissionsJob_IOError, Subscription.SubscriptionName.Value),
                    RetryOption.RetryAsNew,
                    RetryInterval.Immediate,
                    innerException: null,
                    jobName: nameof(PermissionsJob),
                    outcome: PermissionsJobOutcome.IOError.ToString(),
                    link: null,
                    severity: SeverityLevel.Elevated);
            }
        }

        /// <summary>
        /// Full mode returns every folder id that has a permission record; affected mode keeps only
        /// the changed ids that also have one, for example changed {X, A} with permissions on {A,
        /// B} gives {A}. A new set is returned each time, and the caller narrows it further.
        /// </summary>
        private HashSet<string> GetIntendedFolders(IReadOnlyList<PermissionDbModel> permissions)
        {
            var intersected = new HashSet<string>(
                permissions.Select(p => p.FolderId),
                StringComparer.Ordinal);

            if (_applyRequest.Mode == PermissionApplyMode.AffectedSubtrees)
            {
                var incremental = new HashSet<string>(_applyRequest.ChangedFolderIds, StringComparer.Ordinal);
                incremental.IntersectWith(intersected);
                return incremental;
            }

            return intersected;
        }

        /// <summary>
        /// Runs concurrently on the parallel query's threads and only reads the shared tree and
        /// lock dictionary; the file is read-only if its parent folder's relative path is read-only
        /// in the tree, or if others hold its lock.
        /// </summary>
        private PermissionItemResult ApplyPermissionToItem(
            string localPath,
            string parentFolderRelativePath,
            IPermissionTree tree,
            IDictionary<string, IFileLockInformation> lockStatuses,
            string fileId)
        {
            try
            {
                // A missing lock entry counts as unlocked, so only the tree decides for such a
                // file.
                FileLockStatus lockStatus = lockStatuses.TryGetValue(fileId, out IFileLockInformation? lockInfo)
                    ? lockInfo.LockStatus
                    : FileLockStatus.Unlock;

                bool isReadOnly = tree.IsReadOnly(parentFolderRelativePath) || lockStatus == FileLockStatus.LockedByOthers;
                _fileAttributeSetter.SetReadOnly(localPath, isReadOnly);
                return PermissionItemResult.Success;
            }
            catch (FileNotFoundException)
            {
                return PermissionItemResult.Skipped;
            }
            catch (DirectoryNotFoundException)
            {
                return PermissionItemResult.Skipped;
            }
            catch (UnauthorizedAccessException)
            {
                return PermissionItemResult.UnauthorizedAccess;
            }
            catch (IOException)
            {
                return PermissionItemResult.IOException;
            }
        }

        /// <summary>
        /// Walks the sync store snapshot depth-first under a read lock. It returns each file to
        /// update with its path, its parent folder's relative path, its nearest explicit-permission
        /// ancestor and its file id, plus the map of every visited folder and the explicit
        /// ancestors of unreadable subtrees.
        /// </summary>
        private CollectSyncedItemsResult CollectSyncedItems(
            PermissionApplyRequest applyRequest,
            IReadOnlyList<PermissionDbModel> permissions,
            CancellationToken cancellationToken)
        {
            var items = new List<(string localPath, string parentFolderRelativePath, string folderId, string fileId)>();
            var folderIdToRelativePath = new Dictionary<string, string>(StringComparer.Ordinal);
            var unreachableSubtreeAncestors = new HashSet<string>(StringComparer.Ordinal);

            if (_syncStore == null)
            {
                _logger.Log(LogType.Warning, "Sync store not available for subscription {subscriptionName}", Subscription.SubscriptionName.Value);
                return new CollectSyncedItemsResult(items, folderIdToRelativePath, unreachableSubtreeAncestors, SyncStoreUnavailable: true);
            }

            // Folder ids with a permission record; a folder in this set becomes the explicit
            // ancestor for everything below it.
            var permissionFolderIdSet = new HashSet<string>(permissions.Select(p => p.FolderId), StringComparer.Ordinal);
            HashSet<string>? incrementalFolderIdSet = null;
            // A null incremental set means full mode, in which every folder's files are collected.
            if (applyRequest.Mode == PermissionApplyMode.AffectedSubtrees)
            {
                incrementalFolderIdSet = new HashSet<string>(applyRequest.ChangedFolderIds, StringComparer.Ordinal);
            }

            // Holding one read lock for the entire walk keeps every tree read against the same
            // snapshot.
            using (var reader = _syncStore.LockStoreForRead("CollectSyncedItems"))
            {
                IObjectHash sharedHash = reader.GetSharedCommitHash();
                // The root commit hash means the store holds no data, which is reported the same
                // way as a missing store.
                if (string.Equals(sharedHash.Value, SyncStoreCommit.CommitRootHash, StringComparison.Ordinal))
                {
                    _logger.Log(LogType.Verbose, "Sync store has no data for subscription {subscriptionName}", Subscription.SubscriptionName.Value);
                    return new CollectSyncedItemsResult(items, folderIdToRelativePath, unreachableSubtreeAncestors, SyncStoreUnavailable: true);
                }

                var rootCommit = reader.ReadObject<SyncStoreCommit>(sharedHash);
                var rootTreeHash = new ObjectHash(rootCommit.Tree);
                string rootDirectory = GetWorkspacePath(_driveSettings, Subscription).Value;

                // Each entry carries the tree to read, its local directory, whether files below it
                // are collected, and the nearest explicit-permission ancestor above it.
                var stack = new Stack<(ObjectHash treeHash, string localDir, bool inherited, string? inheritedExplicitAncestorFolderId)>();
                // The root starts with collection on in full mode and off in affected mode, so
                // affected mode collects only beneath changed folders.
                stack.Push((rootTreeHash, rootDirectory, incrementalFolderIdSet == null, null));

                SyncStoreTree tree = default;
                while (stack.Count > 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var (treeHash, localDir, inherited, inheritedExplicitAncestorFolderId) = stack.Pop();

                    // An unreadable subtree is skipped as a whole; none of its files are collected
                    // or counted, so only the ancestor record below reflects it.
                    if (!reader.TryReadObject((IObjectHash)treeHash, out tree))
                    {
                        _logger.Log(LogType.Warning, "Subtree not found in sync store; skipping. TreeHash={treeHash}, Directory={localDir}", treeHash, localDir);
                        // Record the unreachable ancestor so the post-pass mark-applied
                        // step excludes it.
                        if (inheritedExplicitAncestorFolderId != null)
                        {
                            unreachableSubtreeAncestors.Add(inheritedExplicitAncestorFolderId);
                        }
                        continue;
                    }

                    // A null relative path falls back to the empty string.
                    string folderRelativePath = Autodesk.Common.IO.Directory.TryGetRelativePathFromFullPath(rootDirectory, localDir, null, 256) ?? string.Empty;

                    // Every folder reached is mapped, including folders whose files are not
                    // collected, so both the tree builder and the visited-folder filter see the
                    // whole walk.
                    folderIdToRelativePath[tree.Id.Value] = folderRelativePath;

                    bool isExplicitHere = permissionFolderIdSet.Contains(tree.Id.Value);
                    // A folder with its own permission becomes the ancestor for its contents;
                    // otherwise the inherited ancestor passes through unchanged.
                    string? childAncestor = isExplicitHere ? tree.Id.Value : inheritedExplicitAncestorFolderId;

                    bool descendInherited;
                    // Example with changed {P}: P collects; an explicit but unchanged child Q
                    // stops collection, and it stays off beneath Q; a plain child S of P inherits
                    // collection from P.
                    if (incrementalFolderIdSet == null || incrementalFolderIdSet.Contains(tree.Id.Value))
                    {
                        descendInherited = true;
                    }
                    else if (isExplicitHere)
                    {
                        descendInherited = false;
                    }
                    else
                    {
                        descendInherited = inherited;
                    }

                    // Subfolders are pushed whether or not files are collected here, so a changed
                    // folder deep below an uncollected one is still reached.
                    foreach (var item in tree.Objects)
                    {
                        string itemPath = System.IO.Path.Combine(localDir, item.Name);

                        if (item.Type == TreeItemType.File && descendInherited)
                        {
                            // Files with no explicit-permission folder above them are dropped
                            // without appearing in any count.
                            if (childAncestor == null)
                            {
                                _logger.Log(LogType.Debug, "File has no explicit-permission ancestor; skipping. Path={path}, Subscription={subscriptionName}", itemPath, Subscription.SubscriptionName.Value);
                                continue;
                            }

                            items.Add((itemPath, folderRelativePath, childAncestor, item.Id.Value));
                        }
                        else if (item.Type == TreeItemType.Tree)
                        {
                            stack.Push((new ObjectHash(item.Hash), itemPath, descendInherited, childAncestor));
                        }
                    }
                }
            }

            return new CollectSyncedItemsResult(items, folderIdToRelativePath, unreachableSubtreeAncestors, SyncStoreUnavailable: false);
        }

        /// <summary>
        /// SyncStoreUnavailable is true for a null store and for a store whose shared commit is the
        /// root commit.
        /// </summary>
        private sealed record CollectSyncedItemsResult(
            List<(string localPath, string parentFolderRelativePath, string folderId, string fileId)> Items,
            Dictionary<string, string> FolderIdToRelativePath,
            IReadOnlyCollection<string> UnreachableSubtreeAncestors,
            bool SyncStoreUnavailable);

        /// <summary>
        /// ErrorCount includes both unauthorized-access and I/O results, and TotalItems is the
        /// number of collected files.
        /// </summary>
        private readonly record struct PermissionApplyStats(
            int AppliedCount,
            int ErrorCount,
            int SkippedCount,
            bool HadUnauthorizedAccess,
            bool HadIOError,
            int TotalItems);

        /// <summary>
        /// One result per file; anything other than Success blocks the file's explicit ancestor
        /// from mark-applied.
        /// </summary>
        private enum PermissionItemResult
        {
            Success,
            Skipped,
            UnauthorizedAccess,
            IOException
        }

        /// <summary>
        /// Used only as the outcome text of the ExpectedExceptions; None labels the
        /// blocked-by-activity and storage failures.
        /// </summary>
        private enum PermissionsJobOutcome
        {
            None,
            SyncStoreEmpty,
            WorkspaceChanged,
            AccessDenied,
            IOError
        }

        /// <summary>
        /// The completed description is passed twice, so two of the base class's states share the
        /// same text.
        /// </summary>
        private sealed class DescriptionProvider : JobStateDescriptionProviderDefaults<PermissionsJob>
        {
            public DescriptionProvider() : base(
                Resources.PermissionsJobQueuedDescription,
                Resources.PermissionsJobRunningDescription,
                Resources.PermissionsJobCompletedDescription,
                Resources.PermissionsJobCompletedDescription,
                Resources.PermissionsJobErrorDescription)
            {
            }
        }

        /// <summary>
        /// Formats the subscription name captured at construction into each state's title; the
        /// fatal title reuses the error title.
        /// </summary>
        private sealed class TitleProvider : JobStateTextProvider<PermissionsJob>
        {
            private string ProjectName;
            public TitleProvider(string projectName)
            {
                ProjectName = projectName;
            }

            protected override string GetQueuedText(PermissionsJob job) => string.Format(CultureInfo.CurrentCulture, Resources.PermissionsJobQueuedTitle, ProjectName);

            protected override string GetRunningText(PermissionsJob job) => string.Format(CultureInfo.CurrentCulture, Resources.PermissionsJobRunningTitle, ProjectName);

            protected override string GetErrorText(PermissionsJob job) => string.Format(CultureInfo.CurrentCulture, Resources.PermissionsJobErrorTitle, ProjectName);

            protected override string GetCompleteText(PermissionsJob job) => string.Format(CultureInfo.CurrentCulture, Resources.PermissionsJobCompletedTitle, ProjectName);

            protected override string GetFatalText(PermissionsJob job) => GetErrorText(job);
        }

        /// <summary>
        /// Every storage failure in this job becomes the same immediate, retry-as-new exception
        /// with outcome None, keeping the original as its inner exception.
        /// </summary>
        private static ExpectedException CreateStorageExpectedException(StorageException storageException, string subscriptionName)
        {
            return new ExpectedException(
                string.Format(CultureInfo.CurrentCulture, Resources.PermissionsJob_StorageError, subscriptionName),
                RetryOption.RetryAsNew,
                RetryInterval.Immediate,
                innerException: storageException,
                jobName: nameof(PermissionsJob),
                outcome: PermissionsJobOutcome.None.ToString(),
                link: null,
                severity: SeverityLevel.Elevated);
        }

        /// <summary>
        /// At most six files have their attributes set at the same time.
        /// </summary>
        private const int MaxDegreeOfParallelism = 6;

        /// <summary>
        /// By the documented behaviour of Path.Combine, a rooted subscription folder path replaces
        /// the workspace location instead of being appended to it.
        /// </summary>
        private static FileSystemPath GetWorkspacePath(IDriveSettings driveSettings, ISubscription subscription)
        {
            return new FileSystemPath(System.IO.Path.Combine(driveSettings.WorkspaceLocation.Value, subscription.SubscriptionFolderPath.Value));
        }
    }
}
