using System.Collections.Generic;

namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    /// <summary>
    /// Contains information about a specific sync/poll operation, created from a remote response
    /// </summary>
    /// <param name="UrnToCurrent"></param>
    /// <param name="Deleted"></param>
    /// <param name="NextSyncToken"></param>
    internal sealed record SyncUpdate<T>(
        IReadOnlyDictionary<string, T> UrnToCurrent,
        IEnumerable<T> Deleted,
        string NextSyncToken) : ISyncUpdate<T>;
}
