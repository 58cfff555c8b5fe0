/*
 * Sends troubleshooting incidents to analytics as a table. It sends one event per value of a row
 * enum, and all events share one event id. Each event carries the row's incident count, the row
 * name and per-metric counts written by a metric writer. The writer maps a second incident enum to
 * custom metrics and refuses a mapping that has fewer entries than the enum has values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.Troubleshooting
{
    internal static class TroubleshootingAnalyticUtils
    {
        internal static void TrackIncidentTable<TIncident, TRowEnum>(this IAnalytics analytics, string action,
            IEnumerable<TIncident> incidents, Func<TIncident, TRowEnum> getRow,
            IAnalyticsIncidentTableMetricWriter<TIncident> metricWriter)
            where TIncident : ITroubleshootingIncident
            where TRowEnum : Enum
        {
            var enumToIncidentsMap = incidents.GroupBy(i => getRow(i)).ToDictionary(c => c.Key, c => c.AsEnumerable());

            var eventId = Guid.NewGuid().ToString();
            // Every enum value gets an event, so rows without incidents are sent with count 0; for
            // example, a three-value enum and five incidents give three events.
            foreach (TRowEnum row in Enum.GetValues(typeof(TRowEnum)))
            {
                // TryGetValue leaves incidentSet null for a row with no incidents, and the next
                // line replaces that null with an empty set.
                enumToIncidentsMap.TryGetValue(row, out var incidentSet);
                incidentSet ??= Enumerable.Empty<TIncident>();
                var incidentCount = incidentSet.Count();

                var gaEvent = new AnalyticsEvent("Troubleshooting", action, eventId,
                    incidentCount);
                gaEvent.CustomDimensions[AnalyticsCustomDimensions.CustomDimension10] = row.ToString();
                metricWriter.WriteMetrics(gaEvent, incidentSet);

                analytics.TrackEvent(gaEvent);
            }
        }
    }

    internal class AnalyticsIncidentTableMetricWriter<TIncident, TEnum> : IAnalyticsIncidentTableMetricWriter<TIncident>
        where TEnum : Enum
    {
        private readonly IReadOnlyDictionary<TEnum, AnalyticsCustomMetrics> _mapping;
        private readonly Func<TIncident, TEnum> _getEnum;

        public AnalyticsIncidentTableMetricWriter(IReadOnlyDictionary<TEnum, AnalyticsCustomMetrics> mapping,
            Func<TIncident, TEnum> getEnum)
        {
            Check.IsNotNull(mapping, nameof(mapping));
            Check.IsNotNull(getEnum, nameof(getEnum));
            _mapping = mapping;
            _getEnum = getEnum;
            ThrowIfInsufficientMapping();
        }

        public void WriteMetrics(AnalyticsEvent gaEvent, IEnumerable<TIncident> incidents)
        {
            foreach (var metric in _mapping.Values)
            {
                // Counts the incidents whose enum maps to this metric. If two enum values share a
                // metric, both add to it; for example, A and B both mapped to M1, with one
                // incident each, gives M1 = 2.
                var val = incidents.Count(i => _mapping[_getEnum(i)] == metric);
                gaEvent.CustomMetrics[metric] = val;
            }
        }

        private void ThrowIfInsufficientMapping()
        {
            if (Enum.GetValues(typeof(TEnum)).Length > _mapping.Count())
            {
                throw new InvalidEnumArgumentException(
                    $"Analytics are desired for {typeof(TEnum)}, but are not fully mapped");
            }
        }
    }
}
