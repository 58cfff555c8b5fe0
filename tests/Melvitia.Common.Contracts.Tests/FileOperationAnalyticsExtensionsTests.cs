using System;
using System.Collections.Generic;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Xunit;

namespace Melvitia.Common.Contracts.Tests;

public class FileOperationAnalyticsExtensionsTests
{
    private sealed class RecordingAnalytics : IAnalytics
    {
        public List<AnalyticsEvent> Events { get; } = new List<AnalyticsEvent>();

        public void TrackEvent(string category, string action, string label, long value, bool nonInteractiveEvent = false) =>
            Events.Add(new AnalyticsEvent(category, action, label));

        public void TrackEvent(AnalyticsEvent analyticsEvent) => Events.Add(analyticsEvent);

        public void TrackEvent(IEnumerable<AnalyticsEvent> analyticsEvents) => Events.AddRange(analyticsEvents);
    }

    [Fact]
    public void SendUploadOrDownloadAnalytic_SendsTheExtensionNotTheFileName()
    {
        var analytics = new RecordingAnalytics();

        analytics.SendUploadOrDownloadAnalytic(new UploadDownloadAnalyticsDto(
            new AnalyticsDto("FileDownloadFailure", "secret plan.dwg", "Docs", "ff=1", "Inventor", TimeSpan.FromSeconds(3), new InvalidOperationException("gone")),
            downloadTimeInMs: 120, providerItemId: "id1"));

        var sent = Assert.Single(analytics.Events);
        Assert.Equal(("UploadDownload", "FileDownloadFailure", ".dwg"), (sent.Category, sent.Action, sent.Label));
        Assert.Equal("Docs", sent.CustomDimensions[AnalyticsCustomDimensions.DriveType]);
        Assert.Equal("Inventor", sent.CustomDimensions[AnalyticsCustomDimensions.Additional]);
        Assert.Equal("gone", sent.CustomDimensions[AnalyticsCustomDimensions.Exception_Message]);
        Assert.Equal(3, sent.CustomMetrics[AnalyticsCustomMetrics.ElapsedTimeSeconds]);
        Assert.Equal(120, sent.CustomMetrics[AnalyticsCustomMetrics.TimeToRespond]);
    }

    [Fact]
    public void SendOpenOrSaveSuccessAnalytic_NamesTheSaveAndCarriesTheCounts()
    {
        var analytics = new RecordingAnalytics();
        var operation = new OpenOrSaveAnalyticsDto(new AnalyticsDto("Success", "a.ipt", "Docs"), 2, isSave: true, operationId: "op");

        analytics.SendOpenOrSaveSuccessAnalytic(new OpenOrSaveSuccessAnalyticsDto(operation, 5, 4, 1, 0, 2, 2048));

        var sent = Assert.Single(analytics.Events);
        Assert.Equal(("OpenOrSave", "SaveSuccess"), (sent.Category, sent.Action));
        Assert.Equal("op", sent.CustomDimensions[AnalyticsCustomDimensions.EventDetails]);
        Assert.False(sent.CustomDimensions.ContainsKey(AnalyticsCustomDimensions.Exception_Message));
        Assert.Equal(5, sent.CustomMetrics[AnalyticsCustomMetrics.FilesFound]);
        Assert.Equal(4, sent.CustomMetrics[AnalyticsCustomMetrics.UpdateCount]);
        Assert.Equal(2048, sent.CustomMetrics[AnalyticsCustomMetrics.FileSizeInBytes]);
    }
}
