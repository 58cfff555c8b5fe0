/*
 * Record written as the payload of a remote-to-local create event.
 */
namespace Melvitia.Core.ActivityLogger;

internal sealed record RemoteSyncCreatePayload(string Path, string ItemType, bool Success, string? FailureReason = null);
