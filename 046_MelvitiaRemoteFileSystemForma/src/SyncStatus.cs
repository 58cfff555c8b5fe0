using Melvitia.RemoteFileSystem.Forma.FileSync.Models;

namespace Melvitia.RemoteFileSystem.Forma;

internal sealed partial record SyncStatus
{
    /// <summary>
    /// A passed token takes precedence over the token reported by the service; more data reads as
    /// an update, and missing flags read as false.
    /// </summary>
    public SyncStatus(IDataSyncStatusResult? status, string? token)
        : this(token ?? status?.SyncToken, status?.MoreData == true, status?.Overwrite == true)
    {
    }
}
