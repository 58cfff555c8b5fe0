/*
 * Decides how often each subscribed folder is polled, based on how recently it was accessed. An
 * in-memory map holds the last-access time of each folder. `OnSyncFolderUpdated` refreshes it at
 * most once a minute per folder, and a cache miss fills it from subscription storage. The N most
 * recently accessed folders that are inside the activity threshold get the high-priority interval;
 * other folders get the non-priority interval, and every folder gets the idle interval while the
 * machine is idle. `CreateSyncSchedule` registers a schedule object per folder, whose delay is
 * updated and signalled when the folder's access time changes, and `DestroySyncSchedule` removes
 * it. `SyncSchedulerAnalyticsRecorder` reports the high-priority and non-priority counts at most
 * once a day.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Hardware;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


namespace Melvitia.Core.SyncScheduler
{
    class SyncScheduler : ISyncScheduler, ISyncSchedulerActivityTracker
    {
        private readonly ISyncSchedulerSettings _syncSchedulerSettings;
        private readonly ILogger _logger;
        private readonly ISubscriptionManagerStorage _subscriptionManagerStorage;
        private readonly ISubscriptionManagerCWLockedStorage _cwLockedStorage;
        /// <summary>
        /// This flag chooses which storage is read. When it is set, last-access times are kept only
        /// in memory and never written back.
        /// </summary>
        private readonly bool _useCWStorage;
        private readonly IIdleProvider _idleProvider;
        private readonly ISyncSchedulerAnalyticsRecorder _syncSchedulerAnalyticsRecorder;
        private readonly Melvitia.Core.SubscriptionManager.ISubscriptionFactory _subscriptionFactory;
        /// <summary>
        /// This is a zero-based index into the access times sorted newest first. With the default
        /// of 40 it is 39. The setting is never below 1, so the index is never negative.
        /// </summary>
        private readonly int _maxNumHighPriorityListIndex;
        /// <summary>
        /// Throttle window: an update within 60 seconds of the cached access time of the same
        /// folder is ignored.
        /// </summary>
        private readonly int _cacheUpdateAfterSeconds = 60;
        /// <summary>
        /// The instance of this dictionary is also the lock for `_pendingSyncEvents` and the
        /// threshold timestamp. An entry of `DateTime.MinValue` marks a folder with no known
        /// access, and such entries are left out of the ranking.
        /// </summary>
        private readonly Dictionary<SyncObjectId, DateTime> _lastAccessCache = new Dictionary<SyncObjectId, DateTime>();
        private readonly Dictionary<SyncObjectId, HashSet<ISyncSchedule>> _pendingSyncEvents = new Dictionary<SyncObjectId, HashSet<ISyncSchedule>>();
        /// <summary>
        /// Access times at or after this value rank in the top N. `DateTime.MinValue` means fewer
        /// than N access times are known, so every recent access qualifies.
        /// </summary>
        private DateTime _highPrioityThresholdTimestamp = DateTime.MinValue;

        public SyncScheduler(
            ISyncSchedulerSettings syncSchedulerSettings,
            ILogger logger,
            ISubscriptionManagerStorage subscriptionManagerStorage,
            ISubscriptionManagerCWLockedStorage cwLockedStorage,
            IValidatedFeatureFlags validatedFeatureFlags,
            IIdleProvider idleProvider,
            IAnalytics analytics,
            ISyncSchedulerAnalyticsRecorder syncSchedulerAnalyticsRecorder,
            Melvitia.Core.SubscriptionManager.ISubscriptionFactory subscriptionFactory)
        {
            Check.IsNotNull(syncSchedulerSettings, nameof(syncSchedulerSettings));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(subscriptionManagerStorage, nameof(subscriptionManagerStorage));
            Check.IsNotNull(cwLockedStorage, nameof(cwLockedStorage));
            Check.IsNotNull(validatedFeatureFlags, nameof(validatedFeatureFlags));
            Check.IsNotNull(analytics, nameof(analytics));
            Check.IsNotNull(idleProvider, nameof(idleProvider));
            Check.IsNotNull(syncSchedulerAnalyticsRecorder, nameof(syncSchedulerAnalyticsRecorder));
            Check.IsNotNull(subscriptionFactory, nameof(subscriptionFactory));

            this._syncSchedulerSettings = syncSchedulerSettings;
            this._logger = logger.CreateContextLogger(new[] { "SyncScheduler" } );
            _subscriptionManagerStorage = subscriptionManagerStorage;
            _cwLockedStorage = cwLockedStorage;
            _useCWStorage = validatedFeatureFlags.EnableProjectSelectionWithSearch;
            _idleProvider = idleProvider;
            _syncSchedulerAnalyticsRecorder = syncSchedulerAnalyticsRecorder;
            _maxNumHighPriorityListIndex = this._syncSchedulerSettings.GetMaxNumHighPriority() - 1;
            _subscriptionFactory = subscriptionFactory;
        }

        private void UpdateAnalytics()
        {
            _syncSchedulerAnalyticsRecorder.LogAnalytics(() =>
            {
                // A null result from storage is treated as no subscriptions.
                var entries = _useCWStorage ? _cwLockedStorage.UnlockedReadonlyStorage.GetAll() : _subscriptionManagerStorage.GetAll();
                entries ??= Array.Empty<ISubscription>();
                // Each delay is found with the full decision, including the idle check and the
                // storage lookup on a cache miss. This fills the cache for folders not yet seen.
                // While the machine is idle, no delay equals the high-priority interval unless the
                // idle and high-priority intervals are configured to the same value.
                var updateDelays = entries
                    .Select((s) => GetNextSyncTimeInternal(s.DriveType, s.FolderId))
                    .ToArray();
                var highPriorityInterval = _syncSchedulerSettings.GetHighPriorityPollingInterval();
                // Delays are grouped by equality with the high-priority interval. If the
                // high-priority and non-priority intervals are configured to the same value, every
                // folder counts as high priority.
                var numHighPriority = updateDelays.Count(s => s == highPriorityInterval);
                var numNonPriority = updateDelays.Count(s => s != highPriorityInterval);
                return (numHighPriority, numNonPriority);
            });
        }

        public void OnSyncFolderUpdated(string driveType, IFileSystemId syncFolderId)
        {
            // The time is taken once, so the cached value and the persisted value are the same.
            var currentLastAccess = DateTime.UtcNow;
            lock (_lastAccessCache)
            {
                DateTime previousLastAccess;
                if (_lastAccessCache.TryGetValue(syncFolderId.UniqueId, out previousLastAccess))
                {
                    // Example: an update at 10:00:00 followed by one at 10:00:45 gives 45 seconds,
                    // which is under 60, so the method returns. The threshold, the pending
                    // schedules and storage are all left unchanged.
                    if ((currentLastAccess - previousLastAccess).TotalSeconds < _cacheUpdateAfterSeconds)
                    {
                        return;
                    }
                }
                _lastAccessCache[syncFolderId.UniqueId] = currentLastAccess;
                // Example with N = 3 (index 2): known times 10:05, 10:03, 10:01 and 09:50 sort
                // newest first, and element 2 is 10:01, so only accesses at 10:01 or later rank
                // high. With only two known times the threshold becomes `DateTime.MinValue`.
                var lastAccessTimestamps = _lastAccessCache.Values.Where((x) => x != DateTime.MinValue).ToList();
                if(lastAccessTimestamps.Count < _maxNumHighPriorityListIndex + 1)
                {
                    _highPrioityThresholdTimestamp = DateTime.MinValue;
                }
                else
                {
                    lastAccessTimestamps.Sort();
                    lastAccessTimestamps.Reverse();
                    DateTime threshold = lastAccessTimestamps.ElementAtOrDefault(_maxNumHighPriorityListIndex);
                    _highPrioityThresholdTimestamp = threshold;
                }
                HashSet<ISyncSchedule> pendingSyncsForFolder;
                // The delay is recomputed inside the lock, and `GetNextSyncTimeInternal` takes the
                // same lock again, which works because C# `lock` is reentrant. The folder was just
                // cached, so no storage read happens here. `OfType` keeps only this class's own
                // schedules, because `ChangeDelay` exists only on them.
                if (_pendingSyncEvents.TryGetValue(syncFolderId.UniqueId, out pendingSyncsForFolder))
                {
                    TimeSpan newSyncDelay = GetNextSyncTimeInternal(driveType, syncFolderId);
                    foreach (var syncSchedule in pendingSyncsForFolder.OfType<SyncSchedule>())
                    {
                        syncSchedule.ChangeDelay(newSyncDelay);
                    }
                }
            }

            if (_useCWStorage) return;

            // Runs outside the lock. Only updates that pass the throttle get this far.
            var subscription = _subscriptionManagerStorage.SingleOrDefault(driveType, syncFolderId);
            if(subscription == null)
            {
                _logger.Log(LogType.Warning, "A sync folder {syncFolderId} with drive type {driveType} has been updated, but no associated subscription could be found", syncFolderId.UniqueId, driveType);
                return;
            }
            // Storing the new last-access time lets later cache misses start from it.
            subscription = _subscriptionFactory.ChangeLastAccess(subscription, currentLastAccess);
            _subscriptionManagerStorage.AddOrUpdate(subscription);
        }

        public TimeSpan GetNextSyncTime(string driveType, IFileSystemId syncFolderId)
        {
            // The recorder decides whether the gatherer runs, so nearly all calls skip the count
            // across all subscriptions.
            UpdateAnalytics();
            return GetNextSyncTimeInternal(driveType, syncFolderId);
        }

        private TimeSpan GetNextSyncTimeInternal(string driveType, IFileSystemId syncFolderId)
        {
            DateTime currentTime = DateTime.UtcNow;
            // The idle case returns before the cache is read or filled.
            if (_idleProvider.IsIdle()) {
                _logger.Log(LogType.Debug, "Computing next sync time for folder {syncFolderId} with drive type {driveType} while machine was idle, using idle polling",
                    syncFolderId.UniqueId, driveType);
                return _syncSchedulerSettings.GetIdlePollingInterval();
            }
            DateTime previousLastAccess;
            bool knownValue;
            DateTime highPriorityThresholdTimestampCopy;
            // Both values are copied under the lock, so the storage read and the logging below run
            // without holding it.
            lock (_lastAccessCache)
            {
                knownValue = _lastAccessCache.TryGetValue(syncFolderId.UniqueId, out previousLastAccess);
                highPriorityThresholdTimestampCopy = _highPrioityThresholdTimestamp;
            }
            if (!knownValue)
            {
                var subscription = _useCWStorage ? _cwLockedStorage.UnlockedReadonlyStorage.SingleOrDefault(driveType, syncFolderId) : _subscriptionManagerStorage.SingleOrDefault(driveType, syncFolderId);
                lock (_lastAccessCache)
                {
                    // A missing subscription, or one with no last access, is cached as
                    // `DateTime.MinValue`. Later calls then skip storage, and that entry never
                    // ranks high.
                    previousLastAccess = subscription?.LastAccess ?? DateTime.MinValue;
                    _lastAccessCache[syncFolderId.UniqueId] = previousLastAccess;
                    highPriorityThresholdTimestampCopy = _highPrioityThresholdTimestamp;
                }
                if (subscription == null)
                {
                    _logger.Log(LogType.Warning, "A sync folder {syncFolderId} with drive type {driveType} is looking for a next sync time, but no associated subscription could be found, using slow polling", 
                        syncFolderId.UniqueId, driveType);
                    return _syncSchedulerSettings.GetNonPriorityPollingInterval();
                }
            }
            TimeSpan accessAge = currentTime - previousLastAccess;
            // Both tests must pass. Example with the defaults: a folder accessed 2 hours ago is
            // inside the 24-hour threshold, but if it is only the 41st most recent it still gets
            // slow polling. `DateTime.MinValue` gives an age far past any threshold.
            if (accessAge < _syncSchedulerSettings.GetProjectActivityPriorityThreshold() && previousLastAccess >= highPriorityThresholdTimestampCopy)
            {
                _logger.Log(LogType.Info, "Computing next sync time for folder {syncFolderId}, drive type {driveType}, accessed {accessAge} ago, newer than threshold {highPriorityThreshold} - using fast polling", 
                    syncFolderId.UniqueId, driveType, accessAge, highPriorityThresholdTimestampCopy);
                return _syncSchedulerSettings.GetHighPriorityPollingInterval();
            }
            else
            {
                _logger.Log(LogType.Info, "Computing next sync time for folder {syncFolderId}, drive type {driveType}, accessed {accessAge} ago, older than threshold {highPriorityThreshold} - using slow polling", 
                    syncFolderId.UniqueId, driveType, accessAge, highPriorityThresholdTimestampCopy);
                return _syncSchedulerSettings.GetNonPriorityPollingInterval();
            }
        }


        /// <summary>
        /// The delay is computed before the schedule is registered. A later change of the folder's
        /// access time updates the delay and releases `UpdateEvent`.
        /// </summary>
        public ISyncSchedule CreateSyncSchedule(string driveType, FileSystemId syncFolderId)
        {
            var delay = GetNextSyncTime(driveType, syncFolderId);
            var schedule = new SyncSchedule(syncFolderId, delay);
            lock (_lastAccessCache)
            {
                // One folder can have several schedules at the same time, and the set ignores a
                // duplicate registration.
                if(!_pendingSyncEvents.ContainsKey(syncFolderId.UniqueId))
                {
                    _pendingSyncEvents.Add(syncFolderId.UniqueId, new HashSet<ISyncSchedule>());
                }
                _pendingSyncEvents[syncFolderId.UniqueId].Add(schedule);
                return schedule;
            }
        }

        /// <summary>
        /// Only removes the schedule from the set; disposing it is left to the caller. An empty set
        /// stays in the dictionary.
        /// </summary>
        public void DestroySyncSchedule(ISyncSchedule schedule)
        {
            lock (_lastAccessCache)
            {
                if(_pendingSyncEvents.TryGetValue(schedule.SyncFolderId.UniqueId, out var schedules))
                {
                    schedules.Remove(schedule);
                }
            }
        }

        private class SyncSchedule : ISyncSchedule, IDisposable
        {
            private readonly FileSystemId _syncFolderId;
            private readonly SemaphoreSlim _updateEvent;

            /// <summary>
            /// The delay is kept as ticks, so `Interlocked` can read and replace it atomically
            /// between the thread that changes it and the thread that waits.
            /// </summary>
            private long _delayTicks;
            #region IDisposable private members
            private bool disposedValue;
            #endregion

            public SyncSchedule(FileSystemId syncFolderId, TimeSpan delay)
            {
                _syncFolderId = syncFolderId;
                // The count starts at zero, so waiting blocks until the first real change of the
                // delay.
                _updateEvent = new SemaphoreSlim(0);
                _delayTicks = delay.Ticks;
            }

            public FileSystemId SyncFolderId => _syncFolderId;
            public TimeSpan Delay => new TimeSpan(Interlocked.Read(ref _delayTicks));
            public SemaphoreSlim UpdateEvent => _updateEvent;

            public void ChangeDelay(TimeSpan newDelay)
            {
                var newDelayTicks = newDelay.Ticks;
                // `Exchange` returns the old value, so the semaphore is released only when the
                // delay really changes. Recomputing the same value wakes no waiter. Several
                // changes before the waiter runs add up in the semaphore count.
                if (Interlocked.Exchange(ref _delayTicks, newDelayTicks) != newDelayTicks)
                {
                    _updateEvent.Release();
                }
            }

            #region IDisposable
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The semaphore is disposed only through `Dispose()`, and the flag makes repeated
            /// calls do nothing.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        _updateEvent.Dispose();
                    }
                    disposedValue = true;
                }
            }
            #endregion
        }
    }


    class SyncSchedulerAnalyticsRecorder : ISyncSchedulerAnalyticsRecorder
    {
        private readonly IAnalytics _analytics;
        private readonly IFeatureFlags _featureFlags;
        private readonly IFeatureFlagToAnalyticsConverter _featureFlagToAnalyticsConverter;
        private readonly IIdleProvider _idleProvider;
        private readonly object _lockObject;
        private readonly TimeSpan _analyticsRecordingInterval;
        /// <summary>
        /// Starts at the default `DateTime`, so the first call always reports.
        /// </summary>
        private DateTime _previousAnalyticsTimestamp;
        private readonly IFeatureFlags.FeatureFlag[] _featureFlagsForAnalytics;

        /// <summary>
        /// Reports at most once a day, the scheduler's one-day activity window; no experiment flag
        /// bears on the schedule, so the experiments dimension names none.
        /// </summary>
        public SyncSchedulerAnalyticsRecorder(IAnalytics analytics, IFeatureFlags featureFlags, IFeatureFlagToAnalyticsConverter featureFlagToAnalyticsConverter, IIdleProvider idleProvider)
        {
            Check.IsNotNull(analytics, nameof(analytics));
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            Check.IsNotNull(featureFlagToAnalyticsConverter, nameof(featureFlagToAnalyticsConverter));
            Check.IsNotNull(idleProvider, nameof(idleProvider));

            _analytics = analytics;
            _featureFlags = featureFlags;
            _featureFlagToAnalyticsConverter = featureFlagToAnalyticsConverter;
            _idleProvider = idleProvider;
            _lockObject = new object();
            _analyticsRecordingInterval = TimeSpan.FromDays(1);
            _featureFlagsForAnalytics = new IFeatureFlags.FeatureFlag[0];
        }

        /// <summary>
        /// Moves the daily gate. For example, setting it to the current time holds back reports for
        /// the next day.
        /// </summary>
        internal void SetPreviousAnalyticsTimestamp(DateTime time)
        {
            _previousAnalyticsTimestamp = time;
        }

        private bool ShouldLogAnalytics()
        {
            return DateTime.UtcNow - _previousAnalyticsTimestamp > _analyticsRecordingInterval;
        }

        public void LogAnalytics(Func<(int numHighPriority, int numNonPriority)> analyticsGatherer)
        {
            lock (_lockObject)
            {
                // The timestamp moves forward before gathering, so a gatherer that throws still
                // skips that day's report. The gatherer runs under this lock and takes the
                // scheduler's cache lock inside it.
                if (!ShouldLogAnalytics()) return;
                _previousAnalyticsTimestamp = DateTime.UtcNow;
                var (numHighPriority, numNonPriority) = analyticsGatherer.Invoke();

                var syncFrequencyEvent = new Melvitia.Common.Contracts.Currency.AnalyticsEvent(
                    "Project Management",
                    "ProjectSyncFrequency",
                    Guid.NewGuid().ToString());

                var experiments = _featureFlagToAnalyticsConverter.CreateCustomDimensionValue(_featureFlags, _featureFlagsForAnalytics);

                syncFrequencyEvent.CustomDimensions[Melvitia.Common.Contracts.Currency.AnalyticsCustomDimensions.Experiments] = experiments;
                // Recorded as the text `Idle True` or `Idle False`.
                syncFrequencyEvent.CustomDimensions[Melvitia.Common.Contracts.Currency.AnalyticsCustomDimensions.MachineIdle] = $"Idle {_idleProvider.IsIdle()}";
                syncFrequencyEvent.CustomMetrics[Melvitia.Common.Contracts.Currency.AnalyticsCustomMetrics.NumberOfHighPriority] = numHighPriority;
                syncFrequencyEvent.CustomMetrics[Melvitia.Common.Contracts.Currency.AnalyticsCustomMetrics.NumberOfNonPriority] = numNonPriority;

                _analytics.TrackEvent(syncFrequencyEvent);
            }
        }
    }
}
