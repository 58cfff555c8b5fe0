namespace Melvitia.Common.Utilities.Diagnostics;

public static class EventLogUtil
{
    /// <summary>The longest message EventLog.WriteEntry accepts.</summary>
    public const int MaxEventLogMessageLength = 31839;

    /// <summary>The message, cut to the length the event log accepts.</summary>
    public static string TrimMessageForEventLogWriteEntry(string message) =>
        message != null && message.Length > MaxEventLogMessageLength ? message.Substring(0, MaxEventLogMessageLength) : message!;
}
