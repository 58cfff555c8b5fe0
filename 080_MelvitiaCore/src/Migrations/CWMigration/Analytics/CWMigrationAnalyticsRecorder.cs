/*
 * Turns each migration status change from the reporter, other than None outcomes, into one
 * analytics event carrying drive type, status and outcome counts. The handler is attached in the
 * constructor and detached in Dispose, so the reporter keeps a reference to this object until it
 * is disposed.
 */
using System;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Autodesk.Common.Logging;

namespace Melvitia.Core.Migrations.CWMigration.Analytics
{
    public sealed class CWMigrationAnalyticsRecorder : ICreateOnStartupDependencies, IDisposable
    {
        private readonly ICWMigrationReporter _reporter;
        private readonly IAnalytics _analytics;
        private readonly ILogger _logger;

        public CWMigrationAnalyticsRecorder(
            ICWMigrationReporter reporter,
            IAnalytics analytics,
            ILogger logger)
        {
            _reporter = reporter;
            _analytics = analytics;
            _logger = logger;

            _reporter.MigrationStatusChanged += OnMigrationStatusChanged;
        }

        /// <summary>
        /// Failures in building or sending the event are logged as warnings and swallowed, unless
        /// IsKnownProgrammingException returns true for them; those propagate to whoever raised the
        /// event.
        /// </summary>
        private void OnMigrationStatusChanged(object? sender, CWMigrationStatusChangedEventArgs e)
        {
            if (e.OutcomeKind == MigrationOutcomeKind.None)
                return;

            try
            {
                TrackMigrationOutcome(e);
            }
            catch (Exception ex) when (!ex.IsKnownProgrammingException())
            {
                _logger.Log(LogType.Warn, ex,
                    "Failed to record CW migration analytics for drive type {DriveType}", e.DriveType);
            }
        }

        private void TrackMigrationOutcome(CWMigrationStatusChangedEventArgs e)
        {
            // The event label is the exception type name, or an empty string when the status
            // carries none.
            var analyticsEvent = new AnalyticsEvent(
                "Project Management",
                "CWMigrationOutcome",
                e.ExceptionTypeName ?? string.Empty);

            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.CustomDimension2] = e.DriveType;
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.CustomDimension11] = e.Status.ToString();
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.BIMM16] = e.Total;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.BIMM17] = e.Succeeded;
            // Combined failure count: 2 unmatchable, 1 storage write error and 0 null projects
            // give 3. Archived and unavailable counts are not included.
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.BIMM18] = e.UnmatchableCount + e.StorageWriteErrorCount + e.NullProjectCount;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.BIMM19] = e.UnmatchableCount;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.BIMM20] = e.ArchivedCount;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.BIMM21] = e.StorageWriteErrorCount;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.BIMM22] = e.NullProjectCount;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.BIMM23] = e.UnavailableCount;

            _analytics.TrackEvent(analyticsEvent);
        }

        public void Dispose()
        {
            _reporter.MigrationStatusChanged -= OnMigrationStatusChanged;
        }
    }
}
