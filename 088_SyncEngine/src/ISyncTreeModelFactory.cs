/*
 * Builds an ISyncTreeModel over a given document cache of files and trees.
 */
namespace SyncEngine
{
    public interface ISyncTreeModelFactory
    {
        ISyncTreeModel Create(ISyncDocumentCache documentCache);
    }
}
