/*
 * Reports LaunchDarkly feature flag activity to analytics and the log. The constructor checks its
 * dependencies, subscribes to the cache's flag-retrieved event, and then at once sends an
 * "Initialized" analytics event and logs every current flag. After that, each retrieved flag
 * produces one analytics event. Dispose removes the event subscription.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using System;
using static Melvitia.Common.Utilities.Tags;
using System.Text;
using System.Linq;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.FeatureFlags;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// This class: 
    /// * Logs Launch Darkly feature flag results
    /// * Submits analytics events for Launch Darkly events.
    /// </summary>
    internal sealed class LaunchDarklyAnalytics : ICreateOnStartupDependencies, IDisposable
    {
        private readonly ILaunchDarklyFeatureFlagCache _featureFlagCache;
        private readonly IAnalytics _analytics;
        private readonly ILogger _logger;
        private readonly IFeatureFlags _featureFlags;

        public LaunchDarklyAnalytics(
            IFeatureFlags featureFlags,
            IAnalytics analytics,
            ILogger logger,
            ILaunchDarklyFeatureFlagCache featureFlagCache)
        {
            Check.IsNotNull(analytics, nameof(analytics));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(featureFlagCache, nameof(featureFlagCache));
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            _analytics = analytics;
            _logger = logger.CreateContextLogger(nameof(LaunchDarklyAnalytics));
            _featureFlagCache = featureFlagCache;
            _featureFlags = featureFlags;
            SubscribeEvents();
            InitializeAnalyticsForLaunchDarkly();
        }

        private void FeatureFlagCache_FeatureFlagRetrieved(object sender, FeatureFlagsEventArgs e)
        {
            // Each event uses category "Feature Flags", the flag key as the action and the flag
            // value as the label, with the retrieval status in custom dimension 10.
            var event2 = new AnalyticsEvent(category: "Feature Flags", action: e.Key, label: e.Value);
            event2.CustomDimensions[AnalyticsCustomDimensions.Dimension10] = e.Status;
            _analytics.TrackEvent(event2);
        }

        private void InitializeAnalyticsForLaunchDarkly()
        {
            var initializedEvent = new AnalyticsEvent(category: "Feature Flags", action: "Initialized", label: _featureFlagCache.UserKey);
            // Custom dimension 10 holds "Online" when the cache reports an initialized client, and
            // "Offline" otherwise.
            var onlineStatus = _featureFlagCache.IsClientInitialized ? "Online" : "Offline";
            initializedEvent.CustomDimensions[AnalyticsCustomDimensions.Dimension10] = onlineStatus;
            _analytics.TrackEvent(initializedEvent);

            var sb = new StringBuilder();
            // The {key} placeholder in this text is paired with the UserKey passed as the last
            // argument to Log.
            sb.AppendLine("LaunchDarkly initialized for user with key {key}.  LaunchDarkly feature flags:");
            // Adds one line per flag in the form "name = value".
            _featureFlags.GetAllFlags().ToList().ForEach(kvp => sb.AppendLine(kvp.Key + " = " + kvp.Value));
            _logger.Log(LogType.Info, ComponentLifecycle, null, sb.ToString(), _featureFlagCache.UserKey);
        }

        private void SubscribeEvents()
        {
            _featureFlagCache.OnFeatureFlagRetrieved += FeatureFlagCache_FeatureFlagRetrieved;
        }

        private void UnsubscribeEvents()
        {
            _featureFlagCache.OnFeatureFlagRetrieved -= FeatureFlagCache_FeatureFlagRetrieved;
        }

        public void Dispose()
        {
            // Removing the handler stops the cache from calling into this instance after it is
            // disposed.
            UnsubscribeEvents();
        }
    }
}
