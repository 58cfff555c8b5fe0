using System;
using System.Collections.Generic;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Xunit;

namespace Melvitia.Common.Contracts.Tests;

public class AnalyticsExtensionsTests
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
    public void RecordCommand_SendsTheCommandWithItsSourceAndDimensions()
    {
        var analytics = new RecordingAnalytics();

        analytics.RecordCommand("LockFile", "ContextMenu", new Dictionary<AnalyticsCustomDimensions, string> { [AnalyticsCustomDimensions.Status] = "Success" });

        var sent = Assert.Single(analytics.Events);
        Assert.Equal(("Command", "LockFile", "ContextMenu"), (sent.Category, sent.Action, sent.Label));
        Assert.Equal("Success", sent.CustomDimensions[AnalyticsCustomDimensions.Status]);
    }

    [Fact]
    public void AttachExceptionDataToAnalyticEventAndSend_AddsTheExceptionMessage()
    {
        var analytics = new RecordingAnalytics();
        var analyticsEvent = new AnalyticsEvent("Subscription", "Failed", null);

        analytics.AttachExceptionDataToAnalyticEventAndSend(analyticsEvent, new InvalidOperationException("no project"));

        Assert.Same(analyticsEvent, Assert.Single(analytics.Events));
        Assert.Equal("no project", analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Exception_Message]);
    }
}
