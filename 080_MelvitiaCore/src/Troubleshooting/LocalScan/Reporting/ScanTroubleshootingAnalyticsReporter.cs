/*
 * Sends local-scan troubleshooting results to analytics. Each incident report becomes an incident
 * table named LocalScan, with a row per incident status and a column per operation slot. Each
 * duplicate-ID report becomes a separate Troubleshooting event carrying the exception text. Both
 * handlers are attached in the constructor and detached in Dispose, which must run for the
 * reporter to stop referencing this instance.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;

namespace Melvitia.Core.Troubleshooting.LocalScan.Reporting
{
    internal sealed class ScanTroubleshootingAnalyticsReporter : IDisposable
    {
        public ScanTroubleshootingAnalyticsReporter(IScanTroubleshootingReporter reporter, IAnalytics analytics)
        {
            Check.IsNotNull(reporter, nameof(reporter));
            Check.IsNotNull(analytics, nameof(analytics));

            _reporter = reporter;
            _analytics = analytics;
            // The writer picks a custom metric from the incident's Operation through
            // OperationMapping, and the same writer is shared by every report.
            _metricWriter = new AnalyticsIncidentTableMetricWriter<IScanTroubleshootingIncident, IWorkspaceScanResult.OperationType>(
                OperationMapping,
                i => i.Operation);

            _reporter.ScanIncidentsComputed += Reporter_ScanIncidentsComputed;
            _reporter.DuplicateIdsEncountered += Reporter_DuplicateIdsEncountered;
        }

        public void Dispose()
        {
            _reporter.ScanIncidentsComputed -= Reporter_ScanIncidentsComputed;
            _reporter.DuplicateIdsEncountered -= Reporter_DuplicateIdsEncountered;
        }

        private void Reporter_ScanIncidentsComputed(object? sender, ScanIncidentsCalculatedEventArgs e)
        {
            // Unlike the cloud-update reporter, no exception mapping happens here, because the
            // incident's own Status is the row key.
            TroubleshootingAnalyticUtils.TrackIncidentTable(
                _analytics,
                "LocalScan",
                e.Incidents,
                getRow: i => i.Status,
                metricWriter: _metricWriter);
        }

        /// <summary>
        /// Each duplicate-ID report is tracked as its own event rather than as a table row.
        /// Dimension3 holds Exception.ToString, so the type, message and any stack trace are sent
        /// as one string.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void Reporter_DuplicateIdsEncountered(object? sender, DuplicateIdsEncounteredEventArgs e)
        {
            AnalyticsEvent actionEvent = new AnalyticsEvent(
                category: "Troubleshooting",
                action: "DuplicateIdsEncountered",
                label: null)
            {
                CustomDimensions =
                {
                    [AnalyticsCustomDimensions.Dimension3] = e.Exception.ToString()
                }
            };

            _analytics.TrackEvent(actionEvent);
        }

        /// <summary>
        /// Keys must stay distinct, because the collection initializer calls Add and a repeated key
        /// would throw while the static field is initialized, making the type unusable. Slots need
        /// not be unique: Metric16 counts both Move and Rename, and Metric23 collects Unknown,
        /// Download, Dehydrate and CloudUnsyncableExclude, so those columns can't be split apart
        /// afterwards.
        /// </summary>
        private static IReadOnlyDictionary<IWorkspaceScanResult.OperationType, AnalyticsCustomMetrics> OperationMapping =
            new Dictionary<IWorkspaceScanResult.OperationType, AnalyticsCustomMetrics>()
            {
                { IWorkspaceScanResult.OperationType.Add, AnalyticsCustomMetrics.Metric15 },
                { IWorkspaceScanResult.OperationType.Move, AnalyticsCustomMetrics.Metric16 },
                { IWorkspaceScanResult.OperationType.Copy, AnalyticsCustomMetrics.Metric17 },
                { IWorkspaceScanResult.OperationType.Delete, AnalyticsCustomMetrics.Metric18 },
                { IWorkspaceScanResult.OperationType.Update, AnalyticsCustomMetrics.Metric19 },
                { IWorkspaceScanResult.OperationType.Identity, AnalyticsCustomMetrics.Metric20 },
                { IWorkspaceScanResult.OperationType.PartialFetch, AnalyticsCustomMetrics.Metric21 },
                { IWorkspaceScanResult.OperationType.InitializeFolder, AnalyticsCustomMetrics.Metric22 },
                { IWorkspaceScanResult.OperationType.Unknown, AnalyticsCustomMetrics.Metric23 },
                // The operations the tray's scan view also names: a rename counts as a move (the scan
                // records it as one), the rest, which have no slot, as unknown.
                { IWorkspaceScanResult.OperationType.Rename, AnalyticsCustomMetrics.Metric16 },
                { IWorkspaceScanResult.OperationType.Download, AnalyticsCustomMetrics.Metric23 },
                { IWorkspaceScanResult.OperationType.Dehydrate, AnalyticsCustomMetrics.Metric23 },
                { IWorkspaceScanResult.OperationType.CloudUnsyncableExclude, AnalyticsCustomMetrics.Metric23 },
            };

        private readonly IScanTroubleshootingReporter _reporter;
        private readonly IAnalytics _analytics;
        private readonly IAnalyticsIncidentTableMetricWriter<IScanTroubleshootingIncident> _metricWriter;
    }
}
