/*
 * Sends one analytics event for a rename run, labelled with the run's action label. The event
 * carries the success, failure, skipped and total file counts as custom metrics.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    internal sealed class NamingStandardValidatorAnalytics : INamingStandardValidatorAnalytics
    {
        private readonly IAnalytics _analytics;

        public NamingStandardValidatorAnalytics(IAnalytics analytics)
        {
            analytics.IsNotNull(nameof(analytics));

            _analytics = analytics;
        }

        public void TrackRenameWizardFiles(RenameFilesResult renameFilesResult)
        {
            AnalyticsEvent @event = new AnalyticsEvent(
                "NamingStandardsValidator",
                "CommandClicked",
                renameFilesResult.ActionLabel);

            // Each count goes into its own numbered custom metric slot; the slot numbers do not
            // follow the order the counts are written in.
            @event.CustomMetrics[AnalyticsCustomMetrics.Custom_Metric_9_Count] = renameFilesResult.SuccessCount;
            @event.CustomMetrics[AnalyticsCustomMetrics.Custom_Metric_11_Count] = renameFilesResult.FailureCount;
            @event.CustomMetrics[AnalyticsCustomMetrics.Custom_Metric_10_Count] = renameFilesResult.SkippedCount;
            @event.CustomMetrics[AnalyticsCustomMetrics.Custom_Metric_7_Count] = renameFilesResult.TotalFilesCount;

            _analytics.TrackEvent(@event);
        }
    }
}
