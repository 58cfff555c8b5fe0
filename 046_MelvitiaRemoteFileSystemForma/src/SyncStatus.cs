using Melvitia.RemoteFileSystem.Forma.FileSync.Models;

namespace Melvitia.RemoteFileSystem.Forma;

internal sealed partial record SyncStatus
{
    /// <summary>
    /// A passed token takes precedence over the token reported by the service; more data reads as
    /// an update. Without a status (the first sync, whose blank tokens skip the status call) the
    /// stream is fetched, and no overwrite is read.
    /// </summary>
    public SyncStatus(IDataSyncStatusResult? status, string? token)
        : this(token ?? status?.SyncToken, status?.MoreData ?? true, status?.Overwrite == true)
    {
    }
}
