/*
 * Holds one sync token with its Update and Overwrite flags, built from a status result or, through
 * CreateDefault, from a token alone. A caller-supplied token wins over the result's own token, and
 * a missing result leaves both flags false.
 */
using Melvitia.RemoteFileSystem.AccDocs.FileSync.Models;

namespace Melvitia.RemoteFileSystem.AccDocs.FileSync;
internal sealed record SyncStatus(string? SyncToken, bool Update, bool Overwrite) : ISyncStatus
{
    public SyncStatus(IDataSyncStatusResult? status, string? token)
        : this(token ?? status?.SyncToken, status?.Update == true, status?.Overwrite == true)
    {
    }

    private SyncStatus(string? token)
        : this((IDataSyncStatusResult?)null, token)
    {
    }

    public static SyncStatus CreateDefault(string? token)
    {
        return new SyncStatus(token);
    }
}
