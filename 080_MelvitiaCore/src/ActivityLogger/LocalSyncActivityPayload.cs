namespace Melvitia.Core.ActivityLogger;

/// <summary>
/// Flat payload for local-sync activity events.
/// </summary>
internal sealed record LocalSyncActivityPayload(
    string FilePath,
    string ItemType,
    string Status,
    string? SubscriptionName = null,
    string? StableId = null,
    string? FailureReason = null,
    string? HttpStatusCode = null);
