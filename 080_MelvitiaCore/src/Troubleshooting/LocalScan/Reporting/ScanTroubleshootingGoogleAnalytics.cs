/*
 * Listens to the local-scan troubleshooting reporter on two events. Each computed batch of scan
 * incidents goes to analytics as an incident table named "LocalScan", with each incident described
 * by its Status. Each duplicate-IDs report becomes a single "Troubleshooting" event carrying the
 * exception text. A metric writer built in the constructor turns each incident's scan operation
 * type into a count metric through the fixed operation mapping. The constructor subscribes to both
 * events and Dispose unsubscribes from both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.Troubleshooting.LocalScan.Reporting
{
    /// <summary>
    /// This class creates a listener for scan troubleshooting incidents, and dumps
    /// them into a google analytics timed event, to record the number of incidents
    /// at each status. 
    /// </summary>
    internal sealed class ScanTroubleshootingGoogleAnalytics : IDisposable
    {
        private readonly IScanTroubleshootingReporter _reporter;
        private readonly IAnalytics _analytics;
        private readonly IAnalyticsIncidentTableMetricWriter<IScanTroubleshootingIncident> _metricWriter;

        /// <summary>
        /// Nine operation types map to metrics, and not every metric name matches its type:
        /// MarkedForDelete is counted as MarkedForReview, and FilesDifferSameName as
        /// ContentsMismatch.
        /// </summary>
        private static IReadOnlyDictionary<IWorkspaceScanResult.OperationType, AnalyticsCustomMetrics> OperationMapping =
            new Dictionary<IWorkspaceScanResult.OperationType, AnalyticsCustomMetrics>
            {
                {IWorkspaceScanResult.OperationType.Downloaded, AnalyticsCustomMetrics.DownloadedCount},
                {IWorkspaceScanResult.OperationType.DownloadedAndDeleted, AnalyticsCustomMetrics.DownloadedAndDeletedCount},
                {IWorkspaceScanResult.OperationType.Uploaded, AnalyticsCustomMetrics.UploadedCount},
                {IWorkspaceScanResult.OperationType.UploadedAndDeleted, AnalyticsCustomMetrics.UploadedAndDeletedCount},
                {IWorkspaceScanResult.OperationType.MarkedForDelete, AnalyticsCustomMetrics.MarkedForReview},
                {IWorkspaceScanResult.OperationType.ExistInRemote, AnalyticsCustomMetrics.ExistsAtRemote},
                {IWorkspaceScanResult.OperationType.ReferencesDifferIdButSameName, AnalyticsCustomMetrics.ReferenceIdMismatch},
                {IWorkspaceScanResult.OperationType.FilesDifferSameName, AnalyticsCustomMetrics.ContentsMismatch},
                {IWorkspaceScanResult.OperationType.NotPublished, AnalyticsCustomMetrics.NotPublishedCount},
            };

        public ScanTroubleshootingGoogleAnalytics(IScanTroubleshootingReporter reporter, IAnalytics analytics)
        {
            Check.IsNotNull(reporter, nameof(reporter));
            Check.IsNotNull(analytics, nameof(analytics));

            _reporter = reporter;
            _analytics = analytics;
            // Same writer pattern as the cloud-updates listener, here selecting the incident's
            // IWorkspaceScanResult.OperationType.
            _metricWriter = new AnalyticsIncidentTableMetricWriter<IScanTroubleshootingIncident, IWorkspaceScanResult.OperationType>
                            (OperationMapping, i => i.Operation);
            // Subscribe to events
            _reporter.ScanIncidentsComputed += Reporter_ScanIncidentsComputed;
            // Each += here is paired with a -= in Dispose. A handler added here but not removed
            // there would keep this instance referenced by the reporter after disposal.
            _reporter.DuplicateIdsEncountered += Reporter_DuplicateIdsEncountered;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Unsubscribe to events
            _reporter.ScanIncidentsComputed -= Reporter_ScanIncidentsComputed;
            _reporter.DuplicateIdsEncountered -= Reporter_DuplicateIdsEncountered;
        }

        private void Reporter_ScanIncidentsComputed(object sender, ScanIncidentsCalculatedEventArgs e)
        {
            // Unlike cloud updates, incidents are described by their Status directly, with no
            // exception mapping step.
            TroubleshootingAnalyticUtils.TrackIncidentTable(_analytics, "LocalScan", e.Incidents, i => i.Status, _metricWriter);
        }

        [ExcludeFromCodeCoverage]
        private void Reporter_DuplicateIdsEncountered(object sender, DuplicateIdsEncounteredEventArgs e)
        {
            // Duplicate IDs are not added to the incident table. Each report is sent as its own
            // event, with the exception's ToString text stored in the Payload custom dimension.
            _analytics.TrackEvent(new AnalyticsEvent("Troubleshooting", "DuplicateIdsEncountered")
                                        {CustomDimensions = {[AnalyticsCustomDimensions.Payload] = e.Exception.ToString()}});
        }
    }
}
