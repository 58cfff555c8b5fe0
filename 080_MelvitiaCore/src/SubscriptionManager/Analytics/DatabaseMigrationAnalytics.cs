/*
 * Reports every finished sync-store migration as a "ProjectAutoMigrationAttempted" analytics
 * event. The constructor subscribes to MigrationFinished and Dispose unsubscribes. For each
 * finish, the handler reports the elapsed time, total, succeeded and failed counts, plus a derived
 * ignored count, and the last failure text when present.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using System;

namespace Melvitia.Core.SubscriptionManager.Analytics
{
    /// <summary>
    /// Adds Analytics tracking for the <see cref="ISyncStoreMigrator"/>
    /// </summary>
    internal sealed class DatabaseMigrationAnalytics : IDisposable, ICreateOnStartupDependencies
    {
        private readonly ISyncStoreMigrator _migrator;
        private readonly IAnalytics _analytics;
        public DatabaseMigrationAnalytics(ISyncStoreMigrator migrator, IAnalytics analytics)
        {
            Check.IsNotNull(migrator, nameof(migrator));
            Check.IsNotNull(analytics, nameof(analytics));
            _migrator = migrator;
            _analytics = analytics;
            _migrator.MigrationFinished += Migrator_MigrationFinished;
        }

        public void Dispose()
        {
            _migrator.MigrationFinished -= Migrator_MigrationFinished;
        }

        private void Migrator_MigrationFinished(object sender, ISyncStoreMigrator.MigrationFinishedEventArgs e)
        {
            var analyticsEvent = new AnalyticsEvent(
                "Project Management",
                "ProjectAutoMigrationAttempted",
                null);

            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.ElapsedTimeSeconds] = (long)e.ElapsedTime;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.CurrentMelvitiaProjectsIdsTotal] = e.MigrationState.Total;
            // Unlike the bulk-changes handler, succeeded and failed come as separate counts from
            // the migration state and are reported as two metrics.
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.CurrentMelvitiaProjectsIdsMigrated] = e.MigrationState.Succeeded;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.CurrentMelvitiaProjectsIdsMigratedFailed] = e.MigrationState.Failed;
            // Projects never attempted count as ignored, so with Total 10 and Attempted 7 the
            // metric is 3.
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.CurrentMelvitiaProjectIdsIgnored] = e.MigrationState.Total - e.MigrationState.Attempted;
            // The exception message dimension is added only when the state holds a failure.
            if (e.MigrationState.LastFailure != null)
            {
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.ExceptionMessage] = e.MigrationState.LastFailure.ToString();
            }

            _analytics.TrackEvent(analyticsEvent);
        }
    }
}
