/*
 * Builds the scan jobs for a drive from paths that changed inside subscribed project folders and
 * hands them to the job processor under that drive's scan family. Subscriptions are chosen by the
 * settings' drive type and keyed by their folder path under the root folder. Each changed path is
 * then matched to every subscription folder that contains it. A subscription gets one job only if
 * at least one user-activity change also falls under it. The first refresh that yields no jobs
 * while the startup scan workflow is not running announces that the startup scan has settled, and
 * a flag stops later announcements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.SubscriptionManager;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Job refresher to create jobs to scan project workspaces
    /// </summary>
    internal sealed class ScanJobRefresher : IJobRefresher
    {
        private readonly ISyncManagerRemoteUpdateNotifier _syncManagerRemoteUpdateNotifier;
        private readonly ISyncManagerSettings _settings;
        private readonly IJobProcessor _jobProcessor;
        private readonly IPathsRequiringScanTracker _pathsRequiringScanTracker;
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly IScanProjectWorkspaceJobFactory _scanProjectWorkspaceJobFactory;
        private readonly IStartupScanSettledSender _startupScanSettledPublisher;
        private readonly IStartupScanWorkflowMonitor _startupScanWorkflowMonitor;
        private readonly ILogger _logger;

        /// <summary>
        /// Only ever set to true, so this instance sends the settled notification at most once.
        /// </summary>
        private volatile bool _startupScanSettled;

        public ScanJobRefresher(ISyncManagerRemoteUpdateNotifier syncManagerRemoteUpdateNotifier,
                                ISyncManagerSettings settings,
                                IJobProcessor jobProcessor,
                                IPathsRequiringScanTracker pathsRequiringScanTracker,
                                ISubscriptionManager subscriptionManager,
                                IScanProjectWorkspaceJobFactory scanProjectWorkspaceJobFactory,
                                IStartupScanSettledSender startupScanSettledPublisher,
                                IStartupScanWorkflowMonitor startupScanWorkflowMonitor,
                                ILogger logger)
        {
            Check.IsNotNull(syncManagerRemoteUpdateNotifier, nameof(syncManagerRemoteUpdateNotifier));
            Check.IsNotNull(settings, nameof(settings));
            Check.IsNotNull(jobProcessor, nameof(jobProcessor));
            Check.IsNotNull(pathsRequiringScanTracker, nameof(pathsRequiringScanTracker));
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            Check.IsNotNull(scanProjectWorkspaceJobFactory, nameof(scanProjectWorkspaceJobFactory));
            Check.IsNotNull(startupScanSettledPublisher, nameof(startupScanSettledPublisher));
            Check.IsNotNull(startupScanWorkflowMonitor, nameof(startupScanWorkflowMonitor));
            Check.IsNotNull(logger, nameof(logger));

            _syncManagerRemoteUpdateNotifier = syncManagerRemoteUpdateNotifier;
            _settings = settings;
            _jobProcessor = jobProcessor;
            _pathsRequiringScanTracker = pathsRequiringScanTracker;
            _subscriptionManager = subscriptionManager;
            _scanProjectWorkspaceJobFactory = scanProjectWorkspaceJobFactory;
            _startupScanSettledPublisher = startupScanSettledPublisher;
            _startupScanWorkflowMonitor = startupScanWorkflowMonitor;
            _logger = logger;
        }

        /// <summary>
        /// GetJobs runs before the job setter is acquired. Its list, even when empty, is then
        /// passed to SetJobs for the Scan family of the given driveType.
        /// </summary>
        public async Task<ICollection<IJob>> RefreshJobsAsync(ISyncManagerServicesForJobRefresher syncManagerServicesForJobRefresher,
                                                              string driveType,
                                                              CancellationToken cancellationToken)
        {
            var jobs = GetJobs(cancellationToken);

            // The setter is disposed when the using block exits, after the settlement check and
            // the return.
            using (var jobSetter = await _jobProcessor.AcquireJobSetterAsync().ConfigureAwait(false))
            {
                jobSetter.SetJobs(jobs, new DriveJobFamily(JobFamily.Scan, driveType));
                // All three conditions must hold. For example, an empty refresh while the startup
                // workflow is still running leaves the flag false, and the check is repeated on
                // the next refresh.
                if (!_startupScanSettled && jobs.Count == 0 && !_startupScanWorkflowMonitor.IsWorkflowRunning)
                {
                    _startupScanSettled = true;
                    _startupScanSettledPublisher.NotifyStartupScanSettled();
                }
                return jobs;
            }
        }

        /// <summary>
        /// Cancellation is checked only while building the subscription map; the later matching
        /// steps do not observe the token.
        /// </summary>
        private ICollection<IJob> GetJobs(CancellationToken cancellationToken)
        {


            var listOfJobs = new List<IJob>();
            // With no scan needed, the empty list returns at once and nothing is logged.
            if (!_pathsRequiringScanTracker.ScanNeeded)
            {
                return listOfJobs;
            }

            // Keys are full subscription paths compared without case; two subscriptions resolving
            // to the same path would make Add throw.
            var mapPathToSubscription = new Dictionary<string, ISubscription>(StringComparer.OrdinalIgnoreCase);
            var mapSubscriptionToChangedPath = new Dictionary<ISubscription, HashSet<string>>();

            foreach (var subscription in _subscriptionManager.GetAll().Subscribed().Where(x => x.DriveType.Equals(_settings.DriveType, StringComparison.Ordinal)))
            {
                cancellationToken.ThrowIfCancellationRequested();
                // For example, root C:\Work and folder ProjA give the key C:\Work\ProjA.
                var subscriptionPath = Path.Combine(_settings.RootFolderPath.Value, subscription.SubscriptionFolderPath.Value);
                mapPathToSubscription.Add(subscriptionPath, subscription);
            }

            // this is to pick up any changed locations tracked through normal on-disk events.
            var pathsRequiringScanGroupedBySubscription = _pathsRequiringScanTracker.AllChangedPaths
                .SelectMany(changedPath =>
                {
                    // If subscription folders nest, a changed path matches each containing folder
                    // and is counted once for every one of them.
                    return mapPathToSubscription.Where(kvp => Directory.IsDescendentOf(changedPath.Value, kvp.Key))
                        .Select(kvp => new { ChangedPath = changedPath, Subscription = kvp.Value });
                })
                .GroupBy(x => x.Subscription);

            // The hash set will contain only subscriptions that have had changes due to user activities,
            // so those will never be empty.
            var changedSubscriptionPaths = _pathsRequiringScanTracker.ChangedPathsFromUserActivity
                .SelectMany(changedPath =>
                        mapPathToSubscription
                            .Where(kvp => Directory.IsDescendentOf(changedPath.Value, kvp.Key))
                            .Select(kvp => kvp.Value))
                .AsHashSet();

            // The grouping query is deferred, so AllChangedPaths is enumerated here, after the
            // user-activity set has been built.
            foreach (var pathsRequiringScanGroupedBySubscriptionGrouping in pathsRequiringScanGroupedBySubscription)
            {
                var key = pathsRequiringScanGroupedBySubscriptionGrouping.Key;

                // Only if user activity has occurred in the subscribed project workspace do we care that change happened.
                // For example, if the user clones a project to disk and then starts working, for some reason a few files
                // end up being restored on disk immediately.  Only files the user modifies in their workspace will generate
                // user activity, so React would occur on those.  Otherwise, it would not.

                if (!changedSubscriptionPaths.Contains(key))
                {
                    // A subscription whose changes came only from non-user sources gets no job in
                    // this refresh.
                    continue;
                }

                HashSet<string> changedPathsForSubscriptionBatch;
                // GroupBy yields each key once under the same default equality the dictionary
                // uses, so each subscription gets its own new set here.
                if (!mapSubscriptionToChangedPath.TryGetValue(key, out changedPathsForSubscriptionBatch))
                {
                    // Paths differing only in case, such as C:\A\x and c:\a\X, are stored as one
                    // entry.
                    changedPathsForSubscriptionBatch = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    mapSubscriptionToChangedPath.Add(key, changedPathsForSubscriptionBatch);
                }

                foreach (var change in pathsRequiringScanGroupedBySubscriptionGrouping)
                {
                    changedPathsForSubscriptionBatch.Add(change.ChangedPath);
                }
            }

            // One job per subscription that passed the user-activity filter; the factory receives
            // the subscription and the remote update notifier.
            foreach (var subscriptionChangedPaths in mapSubscriptionToChangedPath)
            {
                var job = _scanProjectWorkspaceJobFactory.CreateJob(subscriptionChangedPaths.Key, _syncManagerRemoteUpdateNotifier);
                listOfJobs.Add(job);
            }

            _logger.Log(LogType.Debug,
                new[] { "ScanJobRefreshers" },
                null,
                "Scan job refresher returning {jobCount} jobs.",
                listOfJobs.Count);

            return listOfJobs;
        }
    }
}
