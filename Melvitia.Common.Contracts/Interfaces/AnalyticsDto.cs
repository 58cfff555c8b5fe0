using System;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>What every file operation analytic carries: the event, the file, the connector and how it went.</summary>
public class AnalyticsDto
{
    public AnalyticsDto(string eventName, string fileName, string connectorName, string? featureFlags = null, string? hostApplicationName = null, TimeSpan? duration = null, Exception? exception = null)
    {
        EventName = eventName;
        FileName = fileName;
        ConnectorName = connectorName;
        FeatureFlags = featureFlags;
        HostApplicationName = hostApplicationName;
        Duration = duration;
        Exception = exception;
    }

    public AnalyticsDto(string eventName, string fileName, string connectorName, string? featureFlags, IApplicationInfo? hostApplication, TimeSpan? duration = null, Exception? exception = null)
        : this(eventName, fileName, connectorName, featureFlags, hostApplication?.Name, duration, exception)
    {
    }

    public string EventName { get; }

    public string FileName { get; }

    public string ConnectorName { get; }

    public string? FeatureFlags { get; }

    public string? HostApplicationName { get; }

    public TimeSpan? Duration { get; }

    public Exception? Exception { get; }
}
