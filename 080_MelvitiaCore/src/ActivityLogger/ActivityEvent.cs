/*
 * Carries one activity record: which subscription and item it concerns, its sequence number and
 * session, a timestamp held as text, its category and operation, and its event data as a string.
 */
namespace Melvitia.Core.ActivityLogger;

internal sealed class ActivityEvent
{
    public string SubscriptionId { get; init; }

    public string StableId { get; init; }

    public long SequenceNumber { get; init; }

    public string SessionId { get; init; } = string.Empty;

    public string Timestamp { get; init; } = string.Empty;

    public ActivityCategory Category { get; init; }

    public ActivityOperation Operation { get; init; }

    public string EventData { get; init; } = string.Empty;
}
