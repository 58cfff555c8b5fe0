/*
 * Read access to active commits and to file and tree store objects, each looked up by hash string.
 */
using System.Collections.Generic;
using SyncEngine.Model.Store;

namespace SyncEngine
{
    public interface ISyncDocumentCache
    {
        IEnumerable<string> GetActiveCommits();
        SyncStoreFile LoadFileObject(string hash);
        SyncStoreTree LoadTreeObject(string hash);
    }
}
