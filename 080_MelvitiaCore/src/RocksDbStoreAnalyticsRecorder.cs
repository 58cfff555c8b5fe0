/*
 * Reports a recovered storage corruption as analytics. Each call builds an Observability event
 * tagged with the drive type, adds the exception's type name and message, and passes it to the
 * injected analytics sink.
 */
using System;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core
{
    internal class RocksDbStoreAnalyticsRecorder : IRocksDbStoreAnalyticsRecorder
    {
        private readonly IAnalytics _analytics;

        public RocksDbStoreAnalyticsRecorder(IAnalytics analytics)
        {
            Check.IsNotNull(analytics, nameof(analytics));
            _analytics = analytics;
        }

        public void RecordCorruptionRecovery(string driveType, Exception exception)
        {
            AnalyticsEvent analyticsEvent = new AnalyticsEvent("Observability", "RocksDBCorruptionRecovered", driveType);
            // Stored as "FullTypeName: message". The exception is dereferenced here, so a null
            // exception throws before anything is tracked.
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Additional] = $"{exception.GetType().FullName}: {exception.Message}";
            _analytics.TrackEvent(analyticsEvent);
        }
    }
}
