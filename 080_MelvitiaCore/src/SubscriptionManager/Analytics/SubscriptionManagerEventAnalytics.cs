/*
 * Turns subscription manager events into analytics events for project initialization. A change
 * request is reported at once with counts and drive type. For Subscribe operations, the processing
 * handler stores a tracking id and start time per folder. The processed and failed handlers use
 * that stored entry to report the elapsed time, then remove it. Handlers are attached in the
 * constructor and detached in Dispose.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using System;

using System.Collections.Concurrent;
using System.Linq;

namespace Melvitia.Core.SubscriptionManager.Analytics
{
    /// <summary>
    /// Provides analytics tracking for <see cref="ISubscriptionManager"/>
    /// </summary>
    public sealed class SubscriptionManagerEventAnalytics : ICreateOnStartupDependencies, IDisposable
    {
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly IAnalytics _analytics;

        /// <summary>
        /// Per-folder state shared between the processing handler and the processed and failed
        /// handlers. Entries live from the start of a subscribe until its success or failure is
        /// reported.
        /// </summary>
        private readonly ConcurrentDictionary<FileSystemId, SubscriptionStatistics> _trackingData =
            new ConcurrentDictionary<FileSystemId, SubscriptionStatistics>();

        public SubscriptionManagerEventAnalytics(
            ISubscriptionManager subscriptionManager,
            IAnalytics analytics)
        {
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            Check.IsNotNull(analytics, nameof(analytics));

            _subscriptionManager = subscriptionManager;
            _analytics = analytics;

            // Handlers are attached here and stay attached until Dispose calls UnsubscribeEvents,
            // which removes the same four handlers.
            SubscribeEvents();
        }

        private void SubscribeEvents()
        {
            _subscriptionManager.OnSubscriptionInitializationStarted += SubscriptionManager_OnSubscriptionInitializationStarted;
            _subscriptionManager.SubscriptionProcessing += SubscriptionManager_OnSubscriptionProcessing;
            _subscriptionManager.SubscriptionProcessed += SubscriptionManager_OnSubscriptionProcessed;
            _subscriptionManager.SubscriptionFailed += SubscriptionManager_OnSubscriptionFailed;
        }

        private void UnsubscribeEvents()
        {
            _subscriptionManager.OnSubscriptionInitializationStarted -= SubscriptionManager_OnSubscriptionInitializationStarted;
            _subscriptionManager.SubscriptionProcessing -= SubscriptionManager_OnSubscriptionProcessing;
            _subscriptionManager.SubscriptionProcessed -= SubscriptionManager_OnSubscriptionProcessed;
            _subscriptionManager.SubscriptionFailed -= SubscriptionManager_OnSubscriptionFailed;
        }

        private void SubscriptionManager_OnSubscriptionInitializationStarted(object sender, SubscriptionInitializationEventArgs e)
        {
            // The event value is the count of all subscriptions, and it is reused as the total
            // metric.
            var eventData = e.AllSubscriptions.Count;

            var analyticsEvent = new AnalyticsEvent(
               "Project Management",
               "ProjectsChangedRequest",
               string.Empty,
               eventData);

            var totalAdded = e.SubscriptionsAdded.Count();
            var totalRemoved = e.SubscriptionsRemoved.Count();
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.CurrentMelvitiaProjects] = totalAdded;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.RemovedMelvitiaProjects] = totalRemoved;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.CurrentMelvitiaProjectsIdsTotal] = eventData;

            var addedDriveTypes = e.SubscriptionsAdded.Select(s => s.DriveType).Distinct();
            var removedDriveTypes = e.SubscriptionsRemoved.Select(s => s.DriveType).Distinct();
            var allDriveTypes = addedDriveTypes.Union(removedDriveTypes).ToArray();
            // A single shared drive type is reported as itself: added {A} and removed {A} union to
            // {A}, giving "A". Two types, or no added and no removed subscriptions at all, give
            // "Multiple".
            var driveType = allDriveTypes.Length == 1 ? allDriveTypes[0] : "Multiple";
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.DriveType] = driveType;
            _analytics.TrackEvent(analyticsEvent);
        }

        private void SubscriptionManager_OnSubscriptionProcessing(object sender, SubscriptionProcessingEventArgs e)
        {
            // Only subscribes are timed, so unsubscribe and other operations create no tracking
            // entry.
            if (e.SubscriptionOperation != SubscriptionOperation.Subscribe)
            {
                return;
            }

            SubscriptionStatistics trackingId = new SubscriptionStatistics();
            // The indexer overwrites any existing entry for the folder, so a repeated subscribe
            // restarts the clock under a new tracking id.
            _trackingData[e.Subscription.FolderId] = trackingId;

            var analyticsEvent = new AnalyticsEvent(
               "Project Management",
               "ProjectInitializationStarted",
               trackingId.AnalyticsTrackingId);

            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.DriveType] = e.Subscription.DriveType;
            _analytics.TrackEvent(analyticsEvent);
        }

        private void SubscriptionManager_OnSubscriptionProcessed(object sender, SubscriptionProcessingEventArgs e)
        {
            // Success is reported only for a Subscribe whose folder has a tracking entry, which
            // pairs it with the matching started event.
            if (e.SubscriptionOperation != SubscriptionOperation.Subscribe ||
                !_trackingData.TryGetValue(e.Subscription.FolderId, out var trackingData) ||
                trackingData is null)
            {
                return;
            }

            // The elapsed time is measured against the start time recorded in the processing
            // handler, in local clock time.
            var elapsedTime = DateTime.Now - trackingData.StartTime;

            var analyticsEvent = new AnalyticsEvent(
               "Project Management",
               "ProjectInitializationSuccess",
               trackingData.AnalyticsTrackingId,
               (long)elapsedTime.TotalSeconds);

            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.DriveType] = e.Subscription.DriveType;
            // The elapsed time is truncated to whole seconds, so 12.9 s is reported as 12.
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.ElapsedTimeSeconds] = (long)elapsedTime.TotalSeconds;

            var totalFilesFound = e.SyncResponse.CurrentFiles.Count();
            var totalFoldersFound = e.SyncResponse.CurrentFolders.Count();
            var totalFilesDeleted = e.SyncResponse.DeletedFiles.Count();
            var totalFoldersDeleted = e.SyncResponse.DeletedFolders.Count();

            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.FilesFound] = totalFilesFound;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.FoldersFound] = totalFoldersFound;
            // The total here is the sum of all four sync counts. For example, 5 files, 2 folders,
            // 1 deleted file and 0 deleted folders give 8. An EmptySyncResponse gives 0.
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.CurrentMelvitiaProjectsIdsTotal] = totalFilesFound + totalFilesDeleted + totalFoldersFound + totalFoldersDeleted;

            _analytics.TrackEvent(analyticsEvent);

            // The entry is removed after sending, so a later failure for the same folder is not
            // reported.
            _trackingData.TryRemove(e.Subscription.FolderId, out _);
        }

        private void SubscriptionManager_OnSubscriptionFailed(object sender, SubscriptionFolderEventArgs e)
        {
            // This handler does not check the operation; it reports any folder that still has a
            // tracking entry.
            if (!_trackingData.TryGetValue(e.Subscription.FolderId, out var trackingData) ||
                trackingData is null)
            {
                return;
            }

            var elapsedTime = DateTime.Now - trackingData.StartTime;
            var analyticsEvent = new AnalyticsEvent(
               "Project Management",
               "ProjectInitializationFailure",
               trackingData.AnalyticsTrackingId,
               (long)elapsedTime.TotalSeconds);

            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.DriveType] = e.Subscription.DriveType;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.ElapsedTimeSeconds] = (long)elapsedTime.TotalSeconds;

            // Only the first error is attached. When the error list is empty, a placeholder
            // exception is used so that the failure is still sent.
            var exception = e.Errors.Any() ? e.Errors.First() : new Exception("No exception provided");

            _analytics.AttachExceptionDataToAnalyticEventAndSend(analyticsEvent, exception);
            _trackingData.TryRemove(e.Subscription.FolderId, out _);
        }

        public void Dispose()
        {
            UnsubscribeEvents();
        }

        /// <summary>
        /// Each parameterless construction gets a new GUID tracking id and the current time as its
        /// start.
        /// </summary>
        private sealed record SubscriptionStatistics(string AnalyticsTrackingId, DateTime StartTime)
        {
            public SubscriptionStatistics() : this(Guid.NewGuid().ToString(), DateTime.Now)
            { }
        }
    }
}
