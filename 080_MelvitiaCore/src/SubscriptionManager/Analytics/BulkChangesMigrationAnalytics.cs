/*
 * Reports every finished bulk-changes migration to analytics. The constructor attaches a handler
 * to the migrator's MigrationFinished event, and Dispose detaches it. For each finish, the handler
 * builds one "BulkChangesMigrationAttempted" event and sends it. The event carries the elapsed
 * time, the total count and the migrated count, plus the last failure text when there was one.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Migrations.BulkChanges;
using System;

using System.Linq;

namespace Melvitia.Core.SubscriptionManager.Analytics
{
    /// <summary>
    /// Adds analytics tracking for Bulk Changes Migrations
    /// </summary>
    internal sealed class BulkChangesMigrationAnalytics : IDisposable, ICreateOnStartupDependencies
    {
        private readonly IBulkChangesMigrator _migrator;
        private readonly IAnalytics _analytics;
        public BulkChangesMigrationAnalytics(IBulkChangesMigrator migrator, IAnalytics analytics)
        {
            Check.IsNotNull(migrator, nameof(migrator));
            Check.IsNotNull(analytics, nameof(analytics));
            _migrator = migrator;
            _analytics = analytics;
            // The migrator keeps a reference to this handler until Dispose removes it, so the
            // handler fires for every migration that finishes while this instance is attached.
            _migrator.MigrationFinished += Migrator_MigrationFinished;
        }

        public void Dispose()
        {
            _migrator.MigrationFinished -= Migrator_MigrationFinished;
        }

        private void Migrator_MigrationFinished(object sender, IBulkChangesMigrator.MigrationFinishedEventArgs e)
        {
            var analyticsEvent = new AnalyticsEvent(
               "Project Management",
               "BulkChangesMigrationAttempted",
               null);

            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.ElapsedTimeSeconds] = (long)e.ElapsedTime;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.CurrentMelvitiaProjectsIdsTotal] = e.MigrationState.Total;
            // Migrated is a sequence that is counted here, when the event fires, rather than a
            // stored number.
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.CurrentMelvitiaProjectsIdsMigrated] = e.MigrationState.Migrated.Count();

            // The exception dimension is set only when a failure was recorded, so successful runs
            // send metrics alone.
            if (e.MigrationState.LastFailure != null)
            {
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.ExceptionMessage] = e.MigrationState.LastFailure.ToString();
            }

            _analytics.TrackEvent(analyticsEvent);
        }
    }
}
