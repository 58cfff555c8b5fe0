using System.Collections.Generic;

namespace Melvitia.Common.Contracts.Currency;

/// <summary>One analytics event: category, action and label, with the custom dimensions and metrics set on it.</summary>
public class AnalyticsEvent
{
    public AnalyticsEvent(string category, string action)
        : this(category, action, null)
    {
    }

    public AnalyticsEvent(string category, string action, string? label)
    {
        Category = category;
        Action = action;
        Label = label;
    }

    public AnalyticsEvent(string category, string action, string? label, long value)
        : this(category, action, label)
    {
        Value = value;
    }

    public string Category { get; }

    public string Action { get; }

    public string? Label { get; }

    /// <summary>The event's number (a count or a duration); 0 when none is given.</summary>
    public long Value { get; }

    public IDictionary<AnalyticsCustomDimensions, string> CustomDimensions { get; } = new Dictionary<AnalyticsCustomDimensions, string>();

    public IDictionary<AnalyticsCustomMetrics, long> CustomMetrics { get; } = new Dictionary<AnalyticsCustomMetrics, long>();
}
