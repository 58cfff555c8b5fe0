namespace Melvitia.Core.JobProcessor
{
    using Autodesk.Extensions;
    using Melvitia.Common.Contracts.Currency;
    using Melvitia.Common.Contracts.Interfaces;
    using System;

    /// <summary>
    /// Analytics decorator for <see cref="IPermissionsJobRefresher"/> that reports
    /// permissions-change events to analytics.
    /// Subscribes to the refresher's <see cref="IPermissionsJobRefresher.PermissionsChangeDetected"/>
    /// event on construction and unsubscribes on disposal.
    /// </summary>
    internal sealed class PermissionsJobRefresherAnalytics : IDisposable
    {
        /// <summary>
        /// Holds the refresher so Dispose can detach the same handler that was attached in the
        /// constructor.
        /// </summary>
        private readonly IPermissionsJobRefresher _refresher;
        private readonly IAnalytics _analytics;

        public PermissionsJobRefresherAnalytics(IPermissionsJobRefresher refresher, IAnalytics analytics)
        {
            Check.IsNotNull(refresher, nameof(refresher));
            Check.IsNotNull(analytics, nameof(analytics));

            _refresher = refresher;
            _analytics = analytics;

            // The subscription keeps this object reachable from the refresher until Dispose is
            // called.
            _refresher.PermissionsChangeDetected += OnPermissionsChangeDetected;
        }

        /// <summary>
        /// Unsubscribes from <see cref="IPermissionsJobRefresher.PermissionsChangeDetected"/>.
        /// </summary>
        public void Dispose()
        {
            _refresher.PermissionsChangeDetected -= OnPermissionsChangeDetected;
        }

        private void OnPermissionsChangeDetected(string driveType)
        {
            // Each detected change is tracked as its own event, and the drive type is the only
            // data attached to it.
            var analyticsEvent = new AnalyticsEvent(
                "Observability",
                "PermissionsChanged",
                string.Empty);
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.ExtraInfo1] = driveType;
            _analytics.TrackEvent(analyticsEvent);
        }
    }
}
