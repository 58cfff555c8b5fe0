/*
 * Logs each local-scan incident report as one multi-line troubleshooting event log message, with a
 * count and subscription header followed by each incident's operation, status and path. Only
 * ScanIncidentsComputed is handled, so duplicate-ID reports are not logged here.
 */
using System.Text;
using Autodesk.Common.Logging;
using Autodesk.Extensions;

namespace Melvitia.Core.Troubleshooting.LocalScan.Reporting
{
    internal sealed class ScanTroubleshootingEventLogging : IDisposable
    {
        public ScanTroubleshootingEventLogging(IScanTroubleshootingReporter reporter, ILogger logger)
        {
            Check.IsNotNull(reporter, nameof(reporter));
            Check.IsNotNull(logger, nameof(logger));

            _reporter = reporter;
            _logger = logger.CreateContextLogger(new[] { "EventLog", "Troubleshooting" });

            _reporter.ScanIncidentsComputed += Reporter_ScanIncidentsComputed;
        }

        public void Dispose()
        {
            _reporter.ScanIncidentsComputed -= Reporter_ScanIncidentsComputed;
        }

        private void Reporter_ScanIncidentsComputed(object? sender, ScanIncidentsCalculatedEventArgs e)
        {
            StringBuilder message = new StringBuilder();
            message.AppendLine($"Troubleshooting scan found {e.Incidents.Count()} incidents for subscription {e.Subscription.SubscriptionName}:");

            foreach (IScanTroubleshootingIncident incident in e.Incidents)
            {
                // The status is printed as the incident carries it; unlike the cloud-update log,
                // no exception mapper is involved.
                message.AppendLine($"{incident.Operation} with status {incident.Status} for item at {incident.FullPath}");
            }

            // A report with no incidents still produces a message, only at Debug instead of
            // Information.
            LogType logType = e.Incidents.Any() ? LogType.Information : LogType.Debug;
            _logger.Log(logType, message.ToString());
        }

        private readonly IScanTroubleshootingReporter _reporter;
        private readonly ILogger _logger;
    }
}
