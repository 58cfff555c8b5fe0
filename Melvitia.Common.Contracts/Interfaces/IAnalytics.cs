using System.Collections.Generic;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IAnalytics
{
    void TrackEvent(string category, string action, string label, long value, bool nonInteractiveEvent = false);

    void TrackEvent(AnalyticsEvent analyticsEvent);

    void TrackEvent(IEnumerable<AnalyticsEvent> analyticsEvents);
}
