using System;
using System.Collections.Generic;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The analytics events the program sends in more than one place.</summary>
public static class AnalyticsExtensions
{
    /// <summary>Category of the event sent when the user runs a command.</summary>
    public const string CommandCategory = "Command";

    /// <summary>
    /// Sends that the user ran a command: the command is the action, its source (menu, dialog…) the
    /// label; the job command id, when given, goes in the Additional dimension.
    /// </summary>
    public static void RecordCommand(this IAnalytics analytics, string command, string source, IDictionary<AnalyticsCustomDimensions, string>? customDimensions = null, string? jobCommandId = null)
    {
        var analyticsEvent = new AnalyticsEvent(CommandCategory, command, source);
        if (customDimensions != null)
        {
            foreach (var dimension in customDimensions)
            {
                analyticsEvent.CustomDimensions[dimension.Key] = dimension.Value;
            }
        }

        if (jobCommandId != null)
        {
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Additional] = jobCommandId;
        }

        analytics.TrackEvent(analyticsEvent);
    }

    /// <summary>Adds the exception's message and stack trace to the event's dimensions and sends it.</summary>
    public static void AttachExceptionDataToAnalyticEventAndSend(this IAnalytics analytics, AnalyticsEvent analyticsEvent, Exception exception)
    {
        analyticsEvent.AttachExceptionDataToAnalytics(exception);
        analytics.TrackEvent(analyticsEvent);
    }

    /// <summary>Adds the exception's message and stack trace to the event's dimensions.</summary>
    public static void AttachExceptionDataToAnalytics(this AnalyticsEvent analyticsEvent, Exception exception)
    {
        analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Exception_Message] = exception.Message;
        analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Exception_StackTrace] = exception.StackTrace ?? string.Empty;
    }
}
