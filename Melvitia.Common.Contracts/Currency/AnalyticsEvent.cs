using System.Collections.Generic;

namespace Melvitia.Common.Contracts.Currency;

/// <summary>One analytics event: category, action and label, with the custom dimensions and metrics set on it.</summary>
public class AnalyticsEvent
{
    public AnalyticsEvent(string category, string action, string? label)
    {
        Category = category;
        Action = action;
        Label = label;
    }

    public string Category { get; }

    public string Action { get; }

    public string? Label { get; }

    public IDictionary<AnalyticsCustomDimensions, string> CustomDimensions { get; } = new Dictionary<AnalyticsCustomDimensions, string>();

    public IDictionary<AnalyticsCustomMetrics, long> CustomMetrics { get; } = new Dictionary<AnalyticsCustomMetrics, long>();
}
