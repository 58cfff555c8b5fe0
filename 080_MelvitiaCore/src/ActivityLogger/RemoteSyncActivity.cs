/*
 * Carries the outcome of one remote-to-local change, with its optional failure and owning
 * subscription key.
 */
namespace Melvitia.Core.ActivityLogger;

internal sealed record RemoteSyncActivity(
    RemoteSyncActivityOperation Operation,
    string Path,
    string? SourcePath,
    RemoteSyncActivityItemType ItemType,
    bool Success,
    Exception? FailureException = null,
    string? SubscriptionKey = null);
