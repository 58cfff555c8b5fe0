namespace Melvitia.Core.JobProcessor
{
    using Autodesk.Common.Logging;
    using Autodesk.Extensions;
    using Melvitia.Common.Contracts;
    using Melvitia.Common.Contracts.FileSystem.Virtual;
    using Melvitia.Common.Contracts.Storage;
    using Melvitia.Core.JobErrorManager;
    using Melvitia.Core.Permissions;
    using Melvitia.Core.SubscriptionManager;
    using Microsoft.Extensions.Options;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Turns tracker changes and persisted unapplied folders into the Permissions job family for
    /// one drive type, replacing that family with a single SetJobs call per refresh.
    /// </summary>
    internal sealed class PermissionsJobRefresher : IPermissionsJobRefresher, IJobRefresher, IDisposable
    {
        /// <summary>
        /// Fires when a permissions change is detected and a job is being created.
        /// The string parameter is the driveType for which the change was detected.
        /// </summary>
        public event Action<string> PermissionsChangeDetected;
        private readonly IPermissionsChangedTracker _changedTracker;
        private readonly IPermissionsManager _permissionsManager;
        private readonly IJobErrorManager _jobErrorManager;
        private readonly ILogger _logger;
        private readonly IPermissionsJobFactory _permissionsJobFactory;
        private readonly IJobProcessor _jobProcessor;
        private readonly IStartupScanSettledEvents _startupScanSettledNotifier;

        /// <summary>
        /// Drive types whose unapplied permission changes have been replayed after application
        /// startup; each drive type is replayed once.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> _startupCheckedDriveTypes =
            new ConcurrentDictionary<string, bool>(StringComparer.Ordinal);

        /// <summary>
        /// True once the startup scan loop has settled. Startup checks are deferred until this is true
        /// so they can act on fresh data from completed scans rather than racing before any scan runs.
        /// </summary>
        private volatile bool _startupScanSettled;

        public PermissionsJobRefresher(
            IPermissionsChangedTracker changedTracker,
            IPermissionsManager permissionsManager,
            IPermissionsJobFactory permissionsJobFactory,
            IJobProcessor jobProcessor,
            IStartupScanSettledEvents startupScanSettledNotifier,
            IJobErrorManager jobErrorManager,
            ILogger logger)
        {
            Check.IsNotNull(changedTracker, nameof(changedTracker));
            Check.IsNotNull(permissionsManager, nameof(permissionsManager));
            Check.IsNotNull(permissionsJobFactory, nameof(permissionsJobFactory));
            Check.IsNotNull(jobProcessor, nameof(jobProcessor));
            Check.IsNotNull(startupScanSettledNotifier, nameof(startupScanSettledNotifier));
            Check.IsNotNull(jobErrorManager, nameof(jobErrorManager));
            Check.IsNotNull(logger, nameof(logger));

            _changedTracker = changedTracker;
            _permissionsManager = permissionsManager;
            _permissionsJobFactory = permissionsJobFactory;
            _jobProcessor = jobProcessor;
            _startupScanSettledNotifier = startupScanSettledNotifier;
            _startupScanSettledNotifier.StartupScanSettled += OnStartupScanSettled;
            _jobErrorManager = jobErrorManager;
            _logger = logger.CreateContextLogger(new[] { nameof(PermissionsJobRefresher) });
        }

        /// <summary>
        /// The flag is set only after unsubscribing, so a second notification cannot run this
        /// handler again.
        /// </summary>
        private void OnStartupScanSettled(object sender, EventArgs e)
        {
            // Only fire once.
            _startupScanSettledNotifier.StartupScanSettled -= OnStartupScanSettled;
            _startupScanSettled = true;
        }

        public void Dispose()
        {
            // Unsubscribe in case Dispose is called before the event ever fires.
            _startupScanSettledNotifier.StartupScanSettled -= OnStartupScanSettled;
        }

        /// <inheritdoc />
        public async Task<ICollection<IJob>> RefreshJobsAsync(
            ISyncManagerServicesForJobRefresher syncManagerServicesForJobRefresher,
            string driveType,
            CancellationToken cancellationToken)
        {
            // Get store keys that have a permissions subscription for this drive type
            var allSubscriptions = syncManagerServicesForJobRefresher.GetSubscriptions();
            // Drive types are compared ordinally, so values differing only in case count as
            // different drives.
            var subscribedInfosForDrive = allSubscriptions.Values
                .Where(info => info.Subscription.DriveType.Equals(driveType, StringComparison.Ordinal))
                .ToList();
            _logger.Log(LogType.Info, "RefreshJobsAsync: driveType={driveType}, totalSubscriptions={total}, subscribedForDrive={subscribed}",
                driveType, allSubscriptions.Count, subscribedInfosForDrive.Count);

            // The startup replay waits for the scan to settle, and it only ever runs once per drive
            // type, because the drive type is recorded even when recovery throws.
            if (_startupScanSettled && !_startupCheckedDriveTypes.ContainsKey(driveType))
            {
                var subscribedForDrive = subscribedInfosForDrive
                    .Select(info => info.Subscription)
                    .ToList();

                // Only cancellation escapes this block; any other failure is logged, and the
                // startup check is still marked as done rather than tried again on the next
                // refresh.
                try
                {
                    // Runs before the Paused check so the replayed changes are recorded in the
                    // tracker even while sync is paused.
                    await ApplyUnappliedPermissionsOnStartupAsync(subscribedForDrive, driveType, cancellationToken)
                        .ConfigureAwait(false);
                }
                catch (Exception ex) when (!(ex is OperationCanceledException))
                {
                    _logger.Log(LogType.Warning, ex, "Startup permissions recovery failed unexpectedly");
                }

                // If cancellation escapes above, this line is skipped, so the replay is tried
                // again on a later refresh.
                _startupCheckedDriveTypes.TryAdd(driveType, true);
            }

            // When paused, no jobs are set and the tracker is not consumed, so pending changes
            // stay queued for the next refresh after resuming.
            if (syncManagerServicesForJobRefresher.Paused)
            {
                _logger.Log(LogType.Debug, "Skipping job creation in RefreshJobsAsync because the SyncManager is Paused.");
                return new List<IJob>();
            }

            // This refresh creates permission jobs from the tracker. Acquire the JobSetter before
            // reading the current jobs and consuming tracker changes, so changes that arrive meanwhile
            // are neither lost nor replaced by SetJobs from a stale view.
            var jobSetter = await _jobProcessor.AcquireJobSetterAsync().ConfigureAwait(false);
            try
            {
                // The check sits inside the try, so cancelling here still releases the job setter
                // in finally.
                cancellationToken.ThrowIfCancellationRequested();

                // Build a lookup of folderId → unapplied folder ids by querying the SyncStore directly.
                // This is the durable source of truth for what is unapplied.
                var currentJobs = _jobProcessor.GetJobSet().ToList();
                // The snapshot covers only subscriptions whose Permissions job is in Error; for
                // every other folder it is empty.
                var dbUnappliedByFolder = await SnapshotDbUnappliedForErrorJobsAsync(
                    driveType, subscribedInfosForDrive, currentJobs, cancellationToken).ConfigureAwait(false);

                // Create new PermissionsJobs for subscriptions with changed permissions.
                // Note: changes for subscriptions belonging to other drive types are left in the tracker
                // intentionally — they will be consumed when RefreshJobsAsync is called for their drive type.
                var newJobs = new List<IJob>();
                foreach (var info in subscribedInfosForDrive)
                {
                    var subscription = info.Subscription;
                    // TakeChanged consumes the change, so the request must end up in SetJobs in
                    // this pass or it is lost.
                    var applyRequest = _changedTracker.TakeChanged(subscription.FolderId);
                    if (applyRequest != null)
                    {
                        // Merge remembered unapplied subtrees into the new job's request.
                        if (dbUnappliedByFolder.TryGetValue(subscription.FolderId.UniqueId.Value, out var unappliedFolderIds))
                        {
                            // A new change on a folder whose previous job failed also carries the
                            // still-unapplied folders, so they are not dropped when the failed job
                            // is replaced.
                            applyRequest = applyRequest.MergeWith(unappliedFolderIds);
                        }

                        _logger.Log(LogType.Info,
                            "Subscription {subscriptionName} (folderId={folderId}): permissions changed, creating {mode} job for {folderCount} folder(s)",
                            subscription.SubscriptionName.Value, subscription.FolderId.UniqueId, applyRequest.Mode, applyRequest.ChangedFolderIds.Count);
                        // Raised once for each job created from a tracker change; retried jobs do
                        // not raise it.
                        PermissionsChangeDetected?.Invoke(subscription.DriveType);

                        newJobs.Add(_permissionsJobFactory.CreateJob(
                            info,
                            applyRequest,
                            () => GetDependencies(subscription)));
                    }
                }

                // Carry over existing PermissionsJobs; those marked for retry are recreated.
                // This keeps all existing subscriptions' jobs in one atomic SetJobs call, preventing a
                // timing race where jobs that have just finished are silently dropped from
                // the driveJobset before they can be processed.
                var subscribedFolderIds = new HashSet<string>(
                    subscribedInfosForDrive.Select(info => info.Subscription.FolderId.UniqueId.Value),
                    StringComparer.Ordinal);
                var newJobFolderIds = new HashSet<string>(
                    newJobs.Select(j => j.Subscription.FolderId.UniqueId.Value),
                    StringComparer.Ordinal);
                // A job is kept only if it belongs to this drive's Permissions family, its
                // subscription still exists, and no new job replaces it. Anything left out is
                // removed by SetJobs, because removeInvalidJobs is true.
                var retainedJobs = currentJobs
                    .Where(j => j.Family == JobFamily.Permissions
                             && j.Subscription.DriveType.Equals(driveType, StringComparison.Ordinal)
                             && subscribedFolderIds.Contains(j.Subscription.FolderId.UniqueId.Value)
                             && !newJobFolderIds.Contains(j.Subscription.FolderId.UniqueId.Value))
                    .Select(job => ResolveRetainedJob(job, subscribedInfosForDrive, dbUnappliedByFolder))
                    .ToList();

                // New jobs come first, and each folder appears once, because retained jobs exclude
                // the folders that got new jobs.
                var jobs = newJobs.Concat(retainedJobs).ToList();
                _logger.Log(LogType.Info, "Creating {jobCount} PermissionsJob(s) for driveType={driveType}", jobs.Count, driveType);
                jobSetter.SetJobs(jobs, new DriveJobFamily(JobFamily.Permissions, driveType), clearStaleErrors: true);

                return jobs;
            }
            finally
            {
                // The setter is released even when cancellation or a store failure throws, so
                // other refreshers are not left blocked.
                jobSetter?.Dispose();
            }
        }

        private IJob ResolveRetainedJob(
            IJob retainedJob,
            IReadOnlyList<ISubscriptionInfo> subscribedInfosForDrive,
            IReadOnlyDictionary<string, IReadOnlyCollection<string>> dbUnappliedByFolder)
        {
            // A storage failure while checking retry status counts as not marked, so the existing
            // job is kept unchanged.
            if (!IsMarkedForRetry(retainedJob.ValueId))
            {
                return retainedJob;
            }

            var subscriptionInfo = subscribedInfosForDrive.FirstOrDefault(info =>
                string.Equals(
                    info.Subscription.FolderId.UniqueId.Value,
                    retainedJob.Subscription.FolderId.UniqueId.Value,
                    StringComparison.Ordinal));

            // This branch is a defensive fallback; the retained filter already requires a matching
            // subscribed folder id.
            if (subscriptionInfo == null)
            {
                _logger.Log(LogType.Warning,
                    "No matching subscription for MarkedForRetry job {valueId} (folderId={folderId}) — retaining existing job",
                    retainedJob.ValueId, retainedJob.Subscription.FolderId.UniqueId);
                return retainedJob;
            }

            var retryRequest = BuildRetryRequest(subscriptionInfo, dbUnappliedByFolder);

            return _permissionsJobFactory.CreateJob(
                subscriptionInfo,
                retryRequest,
                () => GetDependencies(subscriptionInfo.Subscription));
        }

        /// <summary>
        /// Builds a scoped retry request for a MarkedForRetry job using the pre-computed DB snapshot.
        /// Falls back to full subscription walk if the snapshot has no entry for this folder.
        /// </summary>
        private PermissionApplyRequest BuildRetryRequest(
            ISubscriptionInfo subscriptionInfo,
            IReadOnlyDictionary<string, IReadOnlyCollection<string>> dbUnappliedByFolder)
        {
            var folderIdValue = subscriptionInfo.Subscription.FolderId.UniqueId.Value;

            // The snapshot has no entry when the job was not in Error, when the read failed, or
            // when no folders were unapplied, so each of those cases falls back to a full walk.
            if (dbUnappliedByFolder.TryGetValue(folderIdValue, out var unappliedFolderIds))
            {
                _logger.Log(LogType.Info, "MarkedForRetry — retrying {count} unapplied folder(s) for subscription {subscriptionName}",
                    unappliedFolderIds.Count, subscriptionInfo.Subscription.SubscriptionName.Value);
                return PermissionApplyRequest.AffectedSubtrees(unappliedFolderIds);
            }

            _logger.Log(LogType.Info,
                "MarkedForRetry — snapshot has no unapplied folders for {subscriptionName}, falling back to FullSubscription walk",
                subscriptionInfo.Subscription.SubscriptionName.Value);
            return PermissionApplyRequest.FullSubscription;
        }

        /// <summary>
        /// Queries the SyncStore's <c>GetUnappliedFolderIdsAsync</c> for every subscription whose
        /// permissions job is in error, in parallel, and returns a folderId → unapplied-folderIds map.
        /// Queries run in parallel so a slow store read does not stall unrelated subscriptions.
        /// </summary>
        private async Task<IReadOnlyDictionary<string, IReadOnlyCollection<string>>>
            SnapshotDbUnappliedForErrorJobsAsync(
                string driveType,
                IReadOnlyList<ISubscriptionInfo> subscribedInfosForDrive,
                IReadOnlyList<IJob> currentJobs,
                CancellationToken cancellationToken)
        {
            // Only subscriptions whose permissions job is in error are queried.
            var folderIdsWithErrorJob = new HashSet<string>(
                currentJobs
                    .Where(j => j.Family == JobFamily.Permissions
                             && j.Subscription.DriveType.Equals(driveType, StringComparison.Ordinal)
                             && j.State is JobState.Error)
                    .Select(j => j.Subscription.FolderId.UniqueId.Value),
                StringComparer.Ordinal);

            // With no failed jobs, no store reads and no tasks are started at all.
            if (folderIdsWithErrorJob.Count == 0)
            {
                return new Dictionary<string, IReadOnlyCollection<string>>(StringComparer.Ordinal);
            }

            // Task.Run moves each read onto the thread pool, so one slow synchronous part of a
            // store read cannot hold up the others.
            var tasks = subscribedInfosForDrive
                .Where(info => folderIdsWithErrorJob.Contains(info.Subscription.FolderId.UniqueId.Value))
                .Select(info => Task.Run(() => ReadUnappliedForSubscriptionAsync(driveType, info.Subscription, cancellationToken),
                    cancellationToken))
                .ToList();

            // Any exception other than storage or IO faults WhenAll and makes the whole refresh
            // fail.
            var results = await Task.WhenAll(tasks).ConfigureAwait(false);

            var snapshot = new Dictionary<string, IReadOnlyCollection<string>>(StringComparer.Ordinal);
            foreach (var (folderIdKey, unapplied) in results)
            {
                // Null results from failed reads and empty results are both left out, so callers
                // cannot tell "nothing unapplied" from "read failed".
                if (unapplied != null && unapplied.Count > 0)
                {
                    snapshot[folderIdKey] = unapplied;
                }
            }

            return snapshot;
        }

        private async Task<(string FolderIdKey, IReadOnlyCollection<string> Unapplied)>
            ReadUnappliedForSubscriptionAsync(string driveType, ISubscription subscription, CancellationToken cancellationToken)
        {
            var folderIdKey = subscription.FolderId.UniqueId.Value;

            try
            {
                var unapplied = await _permissionsManager.GetUnappliedFolderIdsAsync(
                    driveType, subscription.StoreKey, cancellationToken).ConfigureAwait(false);
                return (folderIdKey, unapplied);
            }
            catch (Exception ex) when (ex is StorageException || ex is IOException)
            {
                _logger.Log(LogType.Warning, ex,
                    "Failed to read unapplied folder IDs for {subscriptionName} (driveType={driveType}, folderId={folderId}) — retry will fall back to full subscription walk",
                    subscription.SubscriptionName.Value, driveType, subscription.FolderId.UniqueId);
                // Return null so the consumer skips this folder.
                return (folderIdKey, null);
            }
        }

        private IEnumerable<IJob> GetDependencies(ISubscription subscription)
        {
            // Get the ScanJob for this subscription that already exist in the driveJobset, so that we can pass them to the new PermissionsJob
            return _jobProcessor.GetJobSet().Where(j => j.Family == JobFamily.Scan && SubscriptionEqualityComparer.Equals(j.Subscription, subscription));
        }

        private bool IsMarkedForRetry(JobValueId valueId)
        {
            try
            {
                return _jobErrorManager.JobErrorExists(valueId, JobErrorFilter.MarkedForRetry);
            }
            catch (StorageException ex)
            {
                _logger.Log(LogType.Warning, ex, "Failed to check retry status for job {valueId} — treating as not marked for retry", valueId);
                return false;
            }
        }

        /// <summary>
        /// Passes every persisted unapplied folder id to the tracker as a scoped change.
        ///
        /// If the process restarts before permission jobs finish, their error roots are no longer
        /// in memory. The durable signal is the SyncStore: if one or more folders under the
        /// subscription remain unapplied, we record a scoped change for those folder ids.
        ///
        /// If any single-subscription state query fails we keep recovery conservative and
        /// mark the entire subscription as changed.
        /// </summary>
        private async Task ApplyUnappliedPermissionsOnStartupAsync(
            List<ISubscription> subscribedForDrive,
            string driveType,
            CancellationToken cancellationToken)
        {
            // Subscriptions are handled one after another, and a failed read affects only its own
            // subscription.
            foreach (var subscription in subscribedForDrive)
            {
                cancellationToken.ThrowIfCancellationRequested();

                IReadOnlyCollection<string> unappliedFolderIds;
                try
                {
                    unappliedFolderIds = await _permissionsManager.GetUnappliedFolderIdsAsync(
                        driveType, subscription.StoreKey, cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is StorageException || ex is IOException)
                {
                    _logger.Log(LogType.Warning, ex,
                        "Startup recovery: failed to read unapplied folder IDs for {subscriptionName} (folderId={folderId}) — falling back to full subscription walk",
                        subscription.SubscriptionName.Value, subscription.FolderId.UniqueId);
                    // If the unapplied set cannot be read, the whole subscription is marked as
                    // changed, so recovery does too much work rather than too little.
                    _changedTracker.MarkFullSubscriptionChanged(subscription.FolderId);
                    continue;
                }

                // A subscription with nothing unapplied gets no entry in the tracker, so no job is
                // created for it.
                if (unappliedFolderIds.Count == 0)
                {
                    continue;
                }

                _changedTracker.MarkFoldersChanged(subscription.FolderId, unappliedFolderIds);

                _logger.Log(LogType.Info,
                    "Startup recovery: subscription {subscriptionName} (folderId={folderId}) has {count} unapplied folder(s) — scoping apply to those subtrees",
                    subscription.SubscriptionName.Value, subscription.FolderId.UniqueId, unappliedFolderIds.Count);
            }
        }
    }
}
