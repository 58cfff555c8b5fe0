/*
 * Analytics implementation that discards every event: each TrackEvent overload does nothing. The
 * task-returning method hands back an already completed task, so callers that await it continue
 * immediately.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    internal class NullGoogleAnalytics : IAnalytics
    {
        public void TrackEvent(string category, string action, string label, long value, bool nonInteractiveEvent = false)
        {
        }

        public void TrackEvent(AnalyticsEvent analyticsEvent)
        {
        }

        public void TrackEvent(IEnumerable<AnalyticsEvent> analyticsEvents)
        {
        }

        public Task TrackEventWithTask(IEnumerable<AnalyticsEvent> analyticsEvents)
        {
            return Task.CompletedTask;
        }
    }
}
