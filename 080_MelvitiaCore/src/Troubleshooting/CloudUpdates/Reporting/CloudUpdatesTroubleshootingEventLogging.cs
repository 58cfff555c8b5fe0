/*
 * Writes each cloud-update incident report to the troubleshooting event log as one multi-line
 * message. The message opens with a header holding the incident count and subscription name,
 * followed by a line per incident giving its operation, mapped exception type and path. It listens
 * to the reporter from construction until Dispose.
 */
using System.Text;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Core.Troubleshooting.CloudUpdates.Reporting
{
    internal sealed class CloudUpdatesTroubleshootingEventLogging : IDisposable
    {
        public CloudUpdatesTroubleshootingEventLogging(
            ICloudUpdatesTroubleshootingReporter reporter,
            IRemoteToLocalExceptionMapper exceptionMapper,
            ILogger logger)
        {
            Check.IsNotNull(reporter, nameof(reporter));
            Check.IsNotNull(exceptionMapper, nameof(exceptionMapper));
            Check.IsNotNull(logger, nameof(logger));

            _reporter = reporter;
            _exceptionMapper = exceptionMapper;
            // The context logger tags every message with the EventLog and Troubleshooting
            // contexts.
            _logger = logger.CreateContextLogger(new[] { "EventLog", "Troubleshooting" });

            _reporter.CloudUpdateIncidentsComputed += Reporter_CloudUpdateIncidentsComputed;
        }

        public void Dispose()
        {
            _reporter.CloudUpdateIncidentsComputed -= Reporter_CloudUpdateIncidentsComputed;
        }

        private void Reporter_CloudUpdateIncidentsComputed(
            object? sender,
            CloudUpdateIncidentsCalculatedEventArgs e)
        {
            StringBuilder message = new StringBuilder();
            // e.Incidents is enumerated here, again in the loop and once more by Any; with the
            // source's deferred sequence, each pass rebuilds the incident wrappers from the
            // cache's result.
            message.AppendLine($"Troubleshooting cloud updates found {e.Incidents.Count()} incidents for subscription {e.Subscription.SubscriptionName}:");

            foreach (ICloudUpdatesTroubleshootingIncident incident in e.Incidents)
            {
                Common.Contracts.Currency.RemoteToLocalExceptionType exceptionType = _exceptionMapper.MapException(incident.Exception);
                message.AppendLine($"{incident.Operation} with status {exceptionType} for item at {incident.FullPath}");
            }

            // Reports with incidents log at Information; an empty report is still logged, but at
            // Debug, as just the header with a count of 0.
            LogType logType = e.Incidents.Any() ? LogType.Information : LogType.Debug;
            _logger.Log(logType, message.ToString());
        }

        private readonly ICloudUpdatesTroubleshootingReporter _reporter;
        private readonly IRemoteToLocalExceptionMapper _exceptionMapper;
        private readonly ILogger _logger;
    }
}
