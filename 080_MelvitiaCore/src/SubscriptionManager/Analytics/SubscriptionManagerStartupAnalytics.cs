/*
 * Sends one analytics event, at construction, describing the subscriptions that belong to the
 * current drive type. The constructor checks and stores its dependencies, then calls
 * RecordTotalSubscriptions. That method keeps the subscribed-or-attempted subscriptions whose
 * drive type matches the drive settings, and sends their count as the event value. CountEngine
 * adds two metrics, counting how many of those subscriptions the sync manager reports as using
 * each of two storage engines.
 */
using System;
using System.Linq;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.ExtensionMethods;
using SyncEngine;

namespace Melvitia.Core.SubscriptionManager.Analytics
{
    /// <summary>
    /// Track the current state of the Subscription Manager when Melvitia has
    /// started up.
    /// </summary>
    internal sealed class SubscriptionManagerStartupAnalytics
    {
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly ISyncManager _syncManager;
        private readonly IDriveSettings _driveSettings;
        private readonly ISubscriptionManagerAnalyticsSesionIdProvider _sessionIdProvider;
        private readonly IAnalytics _analytics;
        private readonly ILogger _logger;

        public SubscriptionManagerStartupAnalytics(
            ISubscriptionManager subscriptionManager,
            ISyncManager syncManager,
            IDriveSettings driveSettings,
            ISubscriptionManagerAnalyticsSesionIdProvider sessionIdProvider,
            IAnalytics analytics,
            ILogger logger)
        {
            // Every dependency is checked before any field is set, so the recording call at the
            // end never sees a null dependency.
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            Check.IsNotNull(syncManager, nameof(syncManager));
            Check.IsNotNull(driveSettings, nameof(driveSettings));
            Check.IsNotNull(sessionIdProvider, nameof(sessionIdProvider));
            Check.IsNotNull(analytics, nameof(analytics));
            Check.IsNotNull(logger, nameof(logger));

            _subscriptionManager = subscriptionManager;
            _syncManager = syncManager;
            _driveSettings = driveSettings;
            _sessionIdProvider = sessionIdProvider;
            _analytics = analytics;
            // Log entries from this class carry its name as context, which sets apart the warnings
            // written in CountEngine.
            _logger = logger.CreateContextLogger(new[] { nameof(SubscriptionManagerStartupAnalytics) }, null);

            // Recording happens inside the constructor, so creating an instance is what sends the
            // event, and every dependency must already be usable at that point.
            RecordTotalSubscriptions();
        }

        private void RecordTotalSubscriptions()
        {
            const string eventCategory = "Project Management";
            const string eventAction = "InitialProjectsLoaded";
            string sessionId = _sessionIdProvider.SessionId;

            var subscriptions = _subscriptionManager.GetAll().SubscribedOrAttemptedSubscribe();

            // The match ignores case, so "Cloud" and "cloud" are the same drive type; the Where
            // query is deferred and runs again for each of the three counts below.
            var driveSubscriptions = subscriptions.Where(
                s => s.DriveType.Equals(_driveSettings.DriveType, StringComparison.OrdinalIgnoreCase));

            int totalSubscriptions = driveSubscriptions.Count();

            var analyticsEvent = new AnalyticsEvent(eventCategory, eventAction, sessionId, totalSubscriptions);

            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.DriveType] = _driveSettings.DriveType;
            // The LiteDb count and the RocksDB count go into separate metrics; a subscription on
            // any other engine adds to the total only.
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.TotalProjectsUsingMelvitia] = CountEngine(driveSubscriptions, SyncStoreEngineType.LiteDb);
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.TotalProjectsUsingOneDrive] = CountEngine(driveSubscriptions, SyncStoreEngineType.RocksDB);

            _analytics.TrackEvent(analyticsEvent);
        }

        private int CountEngine(System.Collections.Generic.IEnumerable<ISubscription> driveSubscriptions, SyncStoreEngineType engineType)
        {
            // A subscription whose engine lookup throws ArgumentException gets a warning and
            // counts as not matching, so it is still in the total but in neither engine metric;
            // any other exception escapes the constructor.
            return driveSubscriptions.Count(subscription =>
            {
                try
                {
                    return engineType == _syncManager.GetEngineType(subscription);
                }
                catch (ArgumentException)
                {
                    _logger.Log(LogType.Warning, "Failed to track engine type analytics for subscription {subscriptionName}",
                        subscription.SubscriptionName);
                    return false;
                }
            });
        }
    }
}
