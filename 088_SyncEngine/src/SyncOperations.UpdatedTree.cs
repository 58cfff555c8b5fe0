using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model.Store;

namespace SyncEngine
{
    /// <summary>
    /// The steps of CreateUpdatedTree. Folders are kept as SyncFolderInfo entries linked by Parent; a
    /// null Hash marks a folder whose tree must be written again. Folder items of a tree are rebuilt
    /// from the Parent links when the hierarchy is written; file items live in the trees.
    /// </summary>
    public sealed partial class SyncOperations
    {
        /// <summary>
        /// Removes each deleted id from the tree holding it; a deleted folder takes its whole branch
        /// with it, whose ids become orphaned. Ids found in no tree stay out of deletedIds.
        /// </summary>
        private static void DeleteFoldersAndChildrenBasedOnEventualNotificationChangesAndRemoveParentTreeEntries(
            ISyncStoreActions store,
            HashSet<SyncObjectId> idsToDelete,
            Dictionary<SyncObjectId, SyncFolderInfo> projectFolders,
            HashSet<SyncObjectId> deletedIds,
            HashSet<SyncObjectId> orphanedObjects)
        {
            foreach (SyncObjectId id in idsToDelete)
            {
                if (id == store.TreeObjectRootId)
                {
                    continue;
                }

                if (projectFolders.TryGetValue(id, out SyncFolderInfo folder))
                {
                    if (folder.Parent.HasValue && projectFolders.TryGetValue(folder.Parent.Value, out SyncFolderInfo parentFolder))
                    {
                        RemoveItem(parentFolder, id);
                    }

                    RemoveBranch(folder, projectFolders, orphanedObjects);
                    orphanedObjects.Remove(id);
                    deletedIds.Add(id);
                    continue;
                }

                SyncFolderInfo? holder = projectFolders.Values.FirstOrDefault(f => f.Tree.GetObjectById(id) != null);
                if (holder != null)
                {
                    RemoveItem(holder, id);
                    deletedIds.Add(id);
                }
            }
        }

        /// <summary>
        /// Adds the request's items that the tree doesn't hold yet (folders before their contents) and
        /// rewrites the held ones, still in place, whose data changed. With filterDateOnlyChanges a
        /// change of dates alone is no change. Items whose parent folder is unknown are orphaned.
        /// </summary>
        private static void ApplyAdditionsBasedOnEventualNotificationChanges(
            ISyncStoreActions store,
            bool filterDateOnlyChanges,
            CreateUpdatedTreeRequest request,
            Dictionary<SyncObjectId, SyncFolderInfo> projectFolders,
            Dictionary<SyncObjectId, SyncObjectId> parentMap,
            HashSet<SyncObjectId> orphanedObjects)
        {
            var pendingFolders = request.ProjectFolders.Where(f => f.Id != store.TreeObjectRootId).ToList();
            bool added = true;
            while (pendingFolders.Count > 0 && added)
            {
                added = false;
                foreach (ISyncFolder folder in pendingFolders.ToList())
                {
                    if (projectFolders.TryGetValue(folder.Id, out SyncFolderInfo existing))
                    {
                        pendingFolders.Remove(folder);
                        if (existing.Parent == folder.ParentId && existing.Name == folder.Name)
                        {
                            UpdateFolderData(existing, folder, filterDateOnlyChanges);
                        }

                        continue;
                    }

                    if (!projectFolders.TryGetValue(folder.ParentId, out SyncFolderInfo parent))
                    {
                        continue;
                    }

                    pendingFolders.Remove(folder);
                    var tree = new SyncStoreTree(folder.Id, Array.Empty<SyncStoreTree.TreeItem>(), folder.CreatedAt, folder.ModifiedAt, folder.ProviderMetadata);
                    projectFolders.Add(folder.Id, new SyncFolderInfo(tree, folder.Name, null, parent.Tree.Id));
                    parentMap[folder.Id] = parent.Tree.Id;
                    parent.Hash = null;
                    added = true;
                }
            }

            orphanedObjects.UnionWith(pendingFolders.Select(f => f.Id));

            foreach (ISyncFile file in request.ProjectFiles)
            {
                if (parentMap.TryGetValue(file.Id, out SyncObjectId currentParentId))
                {
                    if (currentParentId == file.ParentId && projectFolders.TryGetValue(currentParentId, out SyncFolderInfo holder))
                    {
                        SyncStoreTree.TreeItem item = holder.Tree.GetObjectById(file.Id);
                        if (item != null && item.Name == file.Name && FileChanged(store, item, file, filterDateOnlyChanges))
                        {
                            holder.Tree.ReplaceObject(FileToTreeItem(MapSyncFileToSyncStoreFile(file), file.Name, store));
                            holder.Hash = null;
                        }
                    }

                    continue;
                }

                if (!projectFolders.TryGetValue(file.ParentId, out SyncFolderInfo parent))
                {
                    orphanedObjects.Add(file.Id);
                    continue;
                }

                parent.Tree.AddObject(FileToTreeItem(MapSyncFileToSyncStoreFile(file), file.Name, store));
                parentMap[file.Id] = parent.Tree.Id;
                parent.Hash = null;
            }
        }

        /// <summary>
        /// Moves or renames the held items whose parent or name in the request differ from the tree's,
        /// taking their new data along. An item whose new parent folder is unknown stays where it is.
        /// </summary>
        private static void ApplyMoveBasedOnRequest(
            ISyncStoreActions store,
            bool filterDateOnlyChanges,
            CreateUpdatedTreeRequest request,
            Dictionary<SyncObjectId, SyncFolderInfo> projectFolders,
            Dictionary<SyncObjectId, SyncObjectId> parentMap)
        {
            foreach (ISyncFolder folder in request.ProjectFolders)
            {
                if (!projectFolders.TryGetValue(folder.Id, out SyncFolderInfo existing)
                    || (existing.Parent == folder.ParentId && existing.Name == folder.Name)
                    || !projectFolders.TryGetValue(folder.ParentId, out SyncFolderInfo newParent))
                {
                    continue;
                }

                if (existing.Parent.HasValue && projectFolders.TryGetValue(existing.Parent.Value, out SyncFolderInfo oldParent))
                {
                    RemoveItem(oldParent, folder.Id);
                }

                existing.Parent = newParent.Tree.Id;
                existing.Name = folder.Name;
                parentMap[folder.Id] = newParent.Tree.Id;
                newParent.Hash = null;
                UpdateFolderData(existing, folder, filterDateOnlyChanges);
            }

            foreach (ISyncFile file in request.ProjectFiles)
            {
                if (!parentMap.TryGetValue(file.Id, out SyncObjectId oldParentId)
                    || !projectFolders.TryGetValue(oldParentId, out SyncFolderInfo oldParent)
                    || !projectFolders.TryGetValue(file.ParentId, out SyncFolderInfo newParent))
                {
                    continue;
                }

                SyncStoreTree.TreeItem item = oldParent.Tree.GetObjectById(file.Id);
                if (item != null && oldParentId == file.ParentId && item.Name == file.Name)
                {
                    continue;
                }

                RemoveItem(oldParent, file.Id);
                newParent.Tree.AddObject(FileToTreeItem(MapSyncFileToSyncStoreFile(file), file.Name, store));
                parentMap[file.Id] = newParent.Tree.Id;
                newParent.Hash = null;
            }
        }

        /// <summary>
        /// Drops the folders whose parent chain no longer reaches the root (left behind by a deleted
        /// folder), and the parent entries of the items they held.
        /// </summary>
        private static void DeleteObjectsInADeletedFolder(
            ISyncStoreActions store,
            Dictionary<SyncObjectId, SyncFolderInfo> projectFolders,
            Dictionary<SyncObjectId, SyncObjectId> parentMap)
        {
            var reachable = new HashSet<SyncObjectId> { store.TreeObjectRootId };
            bool grew = true;
            while (grew)
            {
                grew = false;
                foreach (SyncFolderInfo folder in projectFolders.Values)
                {
                    if (folder.Parent.HasValue && reachable.Contains(folder.Parent.Value) && reachable.Add(folder.Tree.Id))
                    {
                        grew = true;
                    }
                }
            }

            foreach (SyncObjectId id in projectFolders.Keys.Where(id => !reachable.Contains(id)).ToList())
            {
                foreach (SyncStoreTree.TreeItem item in projectFolders[id].Tree.Objects)
                {
                    parentMap.Remove(item.Id);
                }

                projectFolders.Remove(id);
                parentMap.Remove(id);
            }
        }

        /// <summary>
        /// Takes out of each tree the folder entries of folders that are gone or now live elsewhere
        /// (gone ones are orphaned), and the file entries that the parent map places in another folder.
        /// </summary>
        private static void RemoveObjectsThatDoNotExistInTheCloudAndUpdateFolderMetadata(
            ISyncStoreActions store,
            Dictionary<SyncObjectId, SyncFolderInfo> projectFolders,
            Dictionary<SyncObjectId, SyncObjectId> parentMap,
            HashSet<SyncObjectId> orphanedObjects)
        {
            foreach (SyncFolderInfo folder in projectFolders.Values)
            {
                foreach (SyncStoreTree.TreeItem item in folder.Tree.Objects.ToList())
                {
                    bool stale;
                    if (item.Type == TreeItemType.Tree)
                    {
                        bool exists = projectFolders.TryGetValue(item.Id, out SyncFolderInfo child);
                        if (!exists)
                        {
                            orphanedObjects.Add(item.Id);
                        }

                        stale = !exists || child.Parent != folder.Tree.Id;
                    }
                    else
                    {
                        stale = !parentMap.TryGetValue(item.Id, out SyncObjectId parentId) || parentId != folder.Tree.Id;
                    }

                    if (stale)
                    {
                        RemoveItem(folder, item.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the trees of the branch that changed, children first, and gives the branch's root
        /// with its hash and whether anything in it was written. A folder met twice (a cycle) is
        /// written once.
        /// </summary>
        private static (SyncFolderInfo tree, bool changed) CalculateHierarchyChangesForBranch(
            ISyncStoreActions store,
            SyncFolderInfo folder,
            Dictionary<SyncObjectId, List<SyncFolderInfo>> folderGroups,
            HashSet<SyncObjectId> seenFolderIds)
        {
            seenFolderIds.Add(folder.Tree.Id);
            bool changed = folder.Hash == null;
            var childItems = new List<SyncStoreTree.TreeItem>();
            foreach (SyncFolderInfo child in folderGroups.GetListOrEmpty(folder.Tree.Id))
            {
                if (seenFolderIds.Contains(child.Tree.Id))
                {
                    continue;
                }

                (SyncFolderInfo childTree, bool childChanged) = CalculateHierarchyChangesForBranch(store, child, folderGroups, seenFolderIds);
                changed |= childChanged;
                childItems.Add(CreateUpdatedTree(childTree));
            }

            if (!changed)
            {
                return (folder, false);
            }

            var items = folder.Tree.Objects.Where(x => x.Type == TreeItemType.File).Concat(childItems).ToList();
            items.Sort((x, y) => x.Id.CompareTo(y.Id));
            folder.Tree = new SyncStoreTree(folder.Tree.Id, items, folder.Tree.CreatedAt, folder.Tree.ModifiedAt, folder.Tree.ProviderMetadata);
            ThrowIfDuplicates(folder.Tree);
            folder.Hash = store.WriteObject(folder.Tree).Value;
            return (folder, true);
        }

        private static void RemoveItem(SyncFolderInfo folder, SyncObjectId id)
        {
            if (folder.Tree.GetObjectById(id) != null)
            {
                folder.Tree.RemoveObjectById(id);
            }

            folder.Hash = null;
        }

        private static void RemoveBranch(SyncFolderInfo folder, Dictionary<SyncObjectId, SyncFolderInfo> projectFolders, HashSet<SyncObjectId> orphanedObjects)
        {
            projectFolders.Remove(folder.Tree.Id);
            foreach (SyncStoreTree.TreeItem item in folder.Tree.Objects)
            {
                orphanedObjects.Add(item.Id);
            }

            foreach (SyncFolderInfo child in projectFolders.Values.Where(f => f.Parent == folder.Tree.Id).ToList())
            {
                RemoveBranch(child, projectFolders, orphanedObjects);
            }
        }

        private static void UpdateFolderData(SyncFolderInfo folder, ISyncFolder update, bool filterDateOnlyChanges)
        {
            SyncStoreTree tree = folder.Tree;
            bool datesChanged = tree.CreatedAt != update.CreatedAt || tree.ModifiedAt != update.ModifiedAt;
            if (tree.ProviderMetadata == update.ProviderMetadata && (!datesChanged || filterDateOnlyChanges))
            {
                return;
            }

            folder.Tree = new SyncStoreTree(tree.Id, tree.Objects.ToList(), update.CreatedAt, update.ModifiedAt, update.ProviderMetadata);
            folder.Hash = null;
        }

        private static bool FileChanged(ISyncStoreActions store, SyncStoreTree.TreeItem item, ISyncFile file, bool filterDateOnlyChanges)
        {
            if (!store.TryReadObject(new ObjectHash(item.Hash), out SyncStoreFile stored))
            {
                return true;
            }

            bool datesChanged = stored.CreatedAt != file.CreatedAt || stored.ModifiedAt != file.ModifiedAt;
            return stored.Version != file.Version || stored.Size != file.Size || stored.ProviderMetadata != file.ProviderMetadata
                   || (datesChanged && !filterDateOnlyChanges);
        }
    }
}
