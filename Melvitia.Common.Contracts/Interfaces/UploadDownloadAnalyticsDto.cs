namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>An upload or download analytic of one item.</summary>
public class UploadDownloadAnalyticsDto
{
    /// <summary>An analytic with no timing and no provider item id.</summary>
    public UploadDownloadAnalyticsDto(AnalyticsDto analytics)
        : this(analytics, 0, null!)
    {
    }

    public UploadDownloadAnalyticsDto(AnalyticsDto analytics, int downloadTimeInMs, string providerItemId)
    {
        Analytics = analytics;
        DownloadTimeInMs = downloadTimeInMs;
        ProviderItemId = providerItemId;
    }

    public AnalyticsDto Analytics { get; }

    public int DownloadTimeInMs { get; }

    public string ProviderItemId { get; }
}
