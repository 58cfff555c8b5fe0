/*
 * One stream's current items keyed by URN, its deleted items and the next sync token.
 */
using System.Collections.Generic;

namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    internal interface ISyncUpdate<T>
    {
        IReadOnlyDictionary<string, T> UrnToCurrent { get; }
        IEnumerable<T> Deleted { get; }
        string NextSyncToken { get; }
    }
}
