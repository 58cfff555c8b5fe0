/*
 * Sends one analytics event for each answer to a delete-confirmation attention incident. It
 * measures the time from the incident's creation to the call and records it with the response, the
 * number of delete jobs and the current values of the two ask-before-delete feature flags.
 */
using System;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.AttentionManager;

namespace Melvitia.Core.JobProcessor
{
    internal class DeleteConfirmationAnalyticsRecorder : IDeleteConfirmationAnalyticsRecorder
    {
        private readonly IAnalytics _analytics;
        private readonly IFeatureFlags _featureFlags;
        private readonly IFeatureFlagToAnalyticsConverter _featureFlagToAnalyticsConverter;
        private const string AnalyticsSourceName = "Delete Confirmation";
        private readonly IFeatureFlags.FeatureFlag[] _featureFlagsForAnalytics = new[]
        {
            IFeatureFlags.FeatureFlag.AskBeforeFolderDelete, IFeatureFlags.FeatureFlag.AskBeforeFileDelete
        };

        public DeleteConfirmationAnalyticsRecorder(IAnalytics analytics, IFeatureFlags featureFlags, IFeatureFlagToAnalyticsConverter featureFlagToAnalyticsConverter)
        {
            Check.IsNotNull(analytics, nameof(analytics));
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            Check.IsNotNull(featureFlagToAnalyticsConverter, nameof(featureFlagToAnalyticsConverter));

            _analytics = analytics;
            _featureFlags = featureFlags;
            _featureFlagToAnalyticsConverter = featureFlagToAnalyticsConverter;
        }

        public void LogResponseAnalytics(IAttentionIncident incident, string response, int deleteJobCount)
        {
            // Wall-clock time since the incident was created, cut down to whole milliseconds; 2.75
            // seconds becomes 2750.
            long timerMilliseconds = (long)(DateTime.Now - incident.CreateTime).TotalMilliseconds;

            // A fresh GUID is the event label, so no two events share one; the elapsed time is the
            // event value.
            AnalyticsEvent analyticsEvent = new AnalyticsEvent("Commands", "AttentionResponse",
                Guid.NewGuid().ToString(), timerMilliseconds);

            string deleteFlagsValues =
                _featureFlagToAnalyticsConverter.CreateCustomDimensionValue(_featureFlags, _featureFlagsForAnalytics);

            // The combined flag values go into the CallStack dimension slot.
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.CallStack] = deleteFlagsValues;
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.AttentionResponse] = response;
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.AttentionSource] = AnalyticsSourceName;
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.JobCount] = deleteJobCount;
            // The elapsed time is also stored as a metric, alongside the event value.
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.TimeToRespond] = timerMilliseconds;
            _analytics.TrackEvent(analyticsEvent);
        }
    }
}
