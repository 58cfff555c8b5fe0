using System.IO;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>
/// Sends the file operation analytics (uploads, downloads, opens and saves) as analytics events. The
/// label is the file's extension only, never its name.
/// </summary>
public static class FileOperationAnalyticsExtensions
{
    public const string UploadDownloadCategory = "UploadDownload";

    public const string OpenOrSaveCategory = "OpenOrSave";

    public static void SendUploadOrDownloadAnalytic(this IAnalytics analytics, UploadDownloadAnalyticsDto upDownload)
    {
        var analyticsEvent = CreateEvent(UploadDownloadCategory, upDownload.Analytics.EventName, upDownload.Analytics);
        analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.TimeToRespond] = upDownload.DownloadTimeInMs;
        analytics.TrackEvent(analyticsEvent);
    }

    public static void SendOpenOrSaveAnalytic(this IAnalytics analytics, OpenOrSaveAnalyticsDto openOrSave) =>
        analytics.TrackEvent(CreateOpenOrSaveEvent(openOrSave));

    public static void SendOpenOrSaveSuccessAnalytic(this IAnalytics analytics, OpenOrSaveSuccessAnalyticsDto result)
    {
        var analyticsEvent = CreateOpenOrSaveEvent(result.Operation);
        analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.FilesFound] = result.TotalFiles;
        analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.UpdateCount] = result.UpdatedFiles;
        analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.Metric15] = result.SkippedFiles;
        analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.Metric16] = result.Failures;
        analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.Metric17] = result.Levels;
        analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.FileSizeInBytes] = result.BytesToTransfer;
        analytics.TrackEvent(analyticsEvent);
    }

    private static AnalyticsEvent CreateOpenOrSaveEvent(OpenOrSaveAnalyticsDto openOrSave)
    {
        var action = (openOrSave.IsSave ? "Save" : "Open") + openOrSave.Analytics.EventName;
        var analyticsEvent = CreateEvent(OpenOrSaveCategory, action, openOrSave.Analytics);
        analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.EventDetails] = openOrSave.OperationId;
        analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.JobCount] = openOrSave.FileCount;
        return analyticsEvent;
    }

    private static AnalyticsEvent CreateEvent(string category, string action, AnalyticsDto dto)
    {
        var analyticsEvent = new AnalyticsEvent(category, action, Path.GetExtension(dto.FileName ?? string.Empty));
        analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.DriveType] = dto.ConnectorName ?? string.Empty;
        if (dto.FeatureFlags != null)
        {
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.FeatureFlagValues] = dto.FeatureFlags;
        }

        if (dto.HostApplicationName != null)
        {
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Additional] = dto.HostApplicationName;
        }

        if (dto.Duration.HasValue)
        {
            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.ElapsedTimeSeconds] = (long)dto.Duration.Value.TotalSeconds;
        }

        if (dto.Exception != null)
        {
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Exception_Message] = dto.Exception.Message;
        }

        return analyticsEvent;
    }
}
