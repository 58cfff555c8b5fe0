using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model.Store;

namespace SyncEngine
{
    public sealed partial class SyncOperations
    {
        /// <summary>
        /// Writes the tree of one folder, its child folders first, and returns the folder's item for
        /// its parent's tree. Items are sorted by id like the root's.
        /// </summary>
        private static SyncStoreTree.TreeItem CreateFolderTreeItem(
            ISyncFolder folder,
            Dictionary<SyncObjectId, List<ISyncFolder>> groupedFolders,
            Dictionary<SyncObjectId, IGrouping<SyncObjectId, SyncStoreTree.TreeItem>> groupedFiles,
            ISyncStoreActions store)
        {
            var items = groupedFolders.GetListOrEmpty(folder.Id)
                .Select(child => CreateFolderTreeItem(child, groupedFolders, groupedFiles, store))
                .ToList();

            if (groupedFiles.TryGetValue(folder.Id, out var files))
            {
                items.AddRange(files);
            }

            items.Sort((x, y) => x.Id.CompareTo(y.Id));
            var tree = new SyncStoreTree(folder.Id, items, folder.CreatedAt, folder.ModifiedAt, folder.ProviderMetadata);
            ThrowIfDuplicates(tree);
            var treeHash = store.WriteObject(tree);
            return new SyncStoreTree.TreeItem(folder.Name, folder.Id, TreeItemType.Tree, treeHash.Value);
        }
    }
}
