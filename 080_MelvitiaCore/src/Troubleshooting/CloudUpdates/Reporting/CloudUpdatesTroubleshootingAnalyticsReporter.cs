/*
 * Turns each cloud-update incident report into an analytics incident table. An incident's row is
 * its exception as classified by the exception mapper, and its column is the custom metric chosen
 * from its operation. The constructor subscribes to the reporter's event and Dispose detaches it,
 * so reporting runs only between construction and Dispose.
 */
using System.Collections.Generic;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.Troubleshooting.CloudUpdates.Reporting
{
    internal sealed class CloudUpdatesTroubleshootingAnalyticsReporter : IDisposable
    {
        public CloudUpdatesTroubleshootingAnalyticsReporter(
            ICloudUpdatesTroubleshootingReporter reporter,
            IRemoteToLocalExceptionMapper exceptionMapper,
            IAnalytics analytics)
        {
            Check.IsNotNull(reporter, nameof(reporter));
            Check.IsNotNull(exceptionMapper, nameof(exceptionMapper));
            Check.IsNotNull(analytics, nameof(analytics));

            _reporter = reporter;
            _exceptionMapper = exceptionMapper;
            _analytics = analytics;
            // One metric writer is built up front and reused for every report, and it looks up
            // each incident's Operation in OperationMapping.
            _metricWriter = new AnalyticsIncidentTableMetricWriter<ICloudUpdatesTroubleshootingIncident, RemoteToLocalOperation>(
                OperationMapping,
                i => i.Operation);

            _reporter.CloudUpdateIncidentsComputed += CloudUpdateIncidentsComputed;
        }

        public void Dispose()
        {
            _reporter.CloudUpdateIncidentsComputed -= CloudUpdateIncidentsComputed;
        }

        private void CloudUpdateIncidentsComputed(
            object? sender,
            CloudUpdateIncidentsCalculatedEventArgs e)
        {
            // With RemoteToLocalExceptionMapper and the core add-in, an incident whose exception
            // is a Win32Exception with code 183 lands in the PathCollision row, and one without an
            // exception lands in None.
            TroubleshootingAnalyticUtils.TrackIncidentTable(
                _analytics,
                "CloudUpdates",
                e.Incidents,
                i => _exceptionMapper.MapException(i.Exception),
                _metricWriter);
        }

        /// <summary>
        /// Each of the five operations gets its own slot, Metric15 to Metric19. The scan reporter
        /// reuses these slot numbers for other operations, and the only thing each reporter passes
        /// to TrackIncidentTable to tell them apart is its table name.
        /// </summary>
        private static IReadOnlyDictionary<RemoteToLocalOperation, AnalyticsCustomMetrics> OperationMapping =
            new Dictionary<RemoteToLocalOperation, AnalyticsCustomMetrics>()
            {
                { RemoteToLocalOperation.Add, AnalyticsCustomMetrics.Metric15 },
                { RemoteToLocalOperation.Update, AnalyticsCustomMetrics.Metric16 },
                { RemoteToLocalOperation.Move, AnalyticsCustomMetrics.Metric17 },
                { RemoteToLocalOperation.Delete, AnalyticsCustomMetrics.Metric18 },
                { RemoteToLocalOperation.Unknown, AnalyticsCustomMetrics.Metric19 },
            };

        private readonly ICloudUpdatesTroubleshootingReporter _reporter;
        private readonly IRemoteToLocalExceptionMapper _exceptionMapper;
        private readonly IAnalytics _analytics;
        private readonly IAnalyticsIncidentTableMetricWriter<ICloudUpdatesTroubleshootingIncident> _metricWriter;
    }
}
