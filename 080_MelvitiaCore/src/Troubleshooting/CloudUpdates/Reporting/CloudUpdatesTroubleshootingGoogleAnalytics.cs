/*
 * Listens to the cloud-updates troubleshooting reporter and, each time a batch of incidents is
 * computed, sends the batch to analytics as an incident table named "CloudUpdates". Each incident
 * is described by its exception as passed through the exception mapper. A metric writer turns each
 * incident's remote-to-local operation into a count metric through the fixed operation mapping.
 * The constructor subscribes to the reporter and Dispose unsubscribes, so the instance must be
 * disposed to detach from it.
 */
using System;
using System.Collections.Generic;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.Troubleshooting.CloudUpdates.Reporting
{
	/// <summary>
	/// This class creates a listener for cloud updates troubleshooting incidents, and dumps them
	/// into a google analytics timed event, to record the number of incidents of
	/// each type. 
	/// </summary>
	internal sealed class CloudUpdatesTroubleshootingGoogleAnalytics : IDisposable
	{
		private readonly ICloudUpdatesTroubleshootingReporter _reporter;
		private readonly IRemoteToLocalExceptionMapper _exceptionMapper;
		private readonly IAnalytics _analytics;
		private readonly IAnalyticsIncidentTableMetricWriter<ICloudUpdatesTroubleshootingIncident> _metricWriter;

		/// <summary>
		/// Each of the five remote-to-local operations maps to its own count metric, and the writer
		/// looks up an incident's Operation in this table.
		/// </summary>
		private static IReadOnlyDictionary<RemoteToLocalOperation, AnalyticsCustomMetrics> OperationMapping =
			new Dictionary<RemoteToLocalOperation, AnalyticsCustomMetrics>
			{
				{RemoteToLocalOperation.Add, AnalyticsCustomMetrics.AddCount},
				{RemoteToLocalOperation.Update, AnalyticsCustomMetrics.UpdateCount},
				{RemoteToLocalOperation.Move, AnalyticsCustomMetrics.MoveCount},
				{RemoteToLocalOperation.Delete, AnalyticsCustomMetrics.DeleteCount},
				{RemoteToLocalOperation.Unknown, AnalyticsCustomMetrics.UnknownOperationCount},
			};

		public CloudUpdatesTroubleshootingGoogleAnalytics(ICloudUpdatesTroubleshootingReporter reporter, IRemoteToLocalExceptionMapper exceptionMapper, IAnalytics analytics)
		{
			Check.IsNotNull(reporter, nameof(reporter));
			Check.IsNotNull(exceptionMapper, nameof(exceptionMapper));
			Check.IsNotNull(analytics, nameof(analytics));

			_reporter = reporter;
			_exceptionMapper = exceptionMapper;
			_analytics = analytics;
			// The writer is built once per instance and reused for every event, since neither the
			// mapping nor the operation selector changes.
			_metricWriter = new AnalyticsIncidentTableMetricWriter<ICloudUpdatesTroubleshootingIncident, RemoteToLocalOperation>(OperationMapping, i => i.Operation);

			// Subscribe to events
			_reporter.CloudUpdateIncidentsComputed += CloudUpdateIncidentsComputed;
		}

		/// <inheritdoc />
		public void Dispose()
		{
			// Unsubscribe to events
			_reporter.CloudUpdateIncidentsComputed -= CloudUpdateIncidentsComputed;
		}

		/// <summary>
		/// The sender is ignored; only the incident list carried in the event arguments is
		/// reported.
		/// </summary>
		private void CloudUpdateIncidentsComputed(object sender, CloudUpdateIncidentsCalculatedEventArgs e)
		{
			// The selector runs each incident's exception through the mapper, so what gets tracked
			// for an incident is the mapper's result rather than the raw exception object.
			TroubleshootingAnalyticUtils.TrackIncidentTable(_analytics, "CloudUpdates", e.Incidents, i => _exceptionMapper.MapException(i.Exception), _metricWriter);
		}
	}
}
