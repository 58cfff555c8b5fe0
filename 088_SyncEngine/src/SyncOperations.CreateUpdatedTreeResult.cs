/*
 * Builds a new project tree in the sync store from an existing tree plus a request's changes,
 * reorders diff records, and resolves object ids to paths in the stored tree. CreateUpdatedTree
 * loads a map of folder info from the original tree hash and applies folder, file and deletion
 * changes to it in memory, clearing hashes as it goes. It then rehashes the tree bottom-up,
 * writing each changed tree object to the store, and returns the resulting root hash. BreakCycles
 * and AddParentFolders work on lists of diff records: the first splits a move that collides with a
 * create into three steps through a temporary name, and the second pulls in the parent folders and
 * clashing siblings a change depends on. The two resolve methods walk stored trees from the root
 * hash to map ids to relative paths. Each method keeps its working state in local collections
 * captured by its local functions, and the stores are the only state shared with callers.
 */
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions.Collections;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
namespace SyncEngine
{
    public sealed partial class SyncOperations : ISyncOperations
    {
        /// <summary>
        /// Returns a copy of input with three extra records appended for each overlap found; the
        /// records an overlap involves stay in the list, and each added triple is also returned
        /// through cyclesToExecute. remappedSyncObjects is changed in place, mapping each moved
        /// object's id to its temporary object.
        /// </summary>
        private static List<DiffRecord> BreakCycles(List<DiffRecord> input, Dictionary<SyncObjectId,
            TemporarySyncObject> remappedSyncObjects, out List<List<DiffRecord>> cyclesToExecute)
        {
            cyclesToExecute = new List<List<DiffRecord>>();
            List<DiffRecord> result = new List<DiffRecord>(input);
            // Only paths claimed by exactly two Move or Create records, compared
            // case-insensitively, are candidates; a path with one or three such records is never
            // treated as an overlap.
            Dictionary<string, List<DiffRecord>> possibleOverlapRecordsByPath = input.Where(x =>
            {
                return (x is DiffRecord.Move) || (x is DiffRecord.Create);
            })
            .GroupBy(x => x.Path, System.StringComparer.OrdinalIgnoreCase)
            .Where(x => x.Count() == 2)
            .ToDictionary(x => x.Key, x => x.ToList(), System.StringComparer.OrdinalIgnoreCase);
            HashSet<DiffRecord.Move> processedMoves = new HashSet<DiffRecord.Move>();
            HashSet<DiffRecord.Create> processedCreates = new HashSet<DiffRecord.Create>();
            // A local function cannot capture an out parameter, so the list is reached through
            // this local alias.
            List<List<DiffRecord>> cycles = cyclesToExecute;

            // Turns a path shared by one Create and one Move into three steps: move the existing
            // object aside to a temporary path under the created object's parent, run the create,
            // then move the object from the temporary path to its final path.
            void CheckForOverlaps(string path)
            {
                List<DiffRecord> cycle = new List<DiffRecord>(3);

                List<DiffRecord> possibleOverlaps = possibleOverlapRecordsByPath[path];

                if (possibleOverlaps.Count != 2)
                {
                    return;
                }

                DiffRecord.Create create = possibleOverlaps.OfType<DiffRecord.Create>().FirstOrDefault();
                DiffRecord.Move move = possibleOverlaps.OfType<DiffRecord.Move>().FirstOrDefault();

                // A pair of two moves or two creates is skipped, as is a pair where the move's
                // destination is not below the created path.
                if (create is null || move is null || !move.Path.IsDescendentOfRelativePath(create.Path))
                {
                    return;
                }

                TemporarySyncObject tempSyncObject = TemporarySyncObject.CreateTempNameSyncObject(move.Object.SyncObject, create.Object.SyncObject.ParentId, move.PrevPath);

                // Gives the caller the mapping from the moved object's id to its temporary object.
                remappedSyncObjects[move.Object.SyncObject.Id] = tempSyncObject;

                DiffObject temporaryDiffObject = new DiffObject(move.Object.Hash, move.Object.ParentHash, tempSyncObject.TempObject, create.Object.ParentSyncFolder);

                cycle.Add(new DiffRecord.Move(temporaryDiffObject, tempSyncObject.TempPath, move.Prev, move.PrevPath));
                cycle.Add(create);
                cycle.Add(new DiffRecord.Move(move.Object, move.Path, temporaryDiffObject, tempSyncObject.TempPath));

                // These sets feed the filters below, so a move or create already used in a cycle
                // is skipped when the loops reach it.
                processedMoves.Add(move);
                processedCreates.Add(create);

                result.AddRange(cycle);
                cycles.Add(cycle);
            }

            bool FilterMoves(DiffRecord.Move m)
            {
                return !processedMoves.Contains(m);
            }

            // The Where filters run lazily while the loop iterates, so moves consumed by an
            // earlier iteration are already excluded. Each move is looked up by its previous path,
            // a location that another record now claims.
            foreach (string overlapPath in input.OfType<DiffRecord.Move>().Where(FilterMoves).Select(x => x.PrevPath).Where(path => possibleOverlapRecordsByPath.ContainsKey(path)))
            {
                CheckForOverlaps(overlapPath);
            }

            bool FilterCreates(DiffRecord.Create c)
            {
                return !processedCreates.Contains(c);
            }

            // A second pass keyed on each create's own path finds overlaps not reached through a
            // move's previous path.
            foreach (string overlapPath in input.OfType<DiffRecord.Create>().Where(FilterCreates).Select(x => x.Path).Where(path => possibleOverlapRecordsByPath.ContainsKey(path)))
            {
                CheckForOverlaps(overlapPath);
            }

            return result;
        }

        /// <summary>
        /// Walks the diff newest-first and, for each Apply, Create or Move record, pulls in what
        /// its object depends on: the Create of its parent folder, recursively, and any sibling
        /// under the same parent that is deleted or moved away from the same name. changesNeeded
        /// belongs to the caller and is both input and output; ids already in it count as handled
        /// and are not expanded again.
        /// </summary>
        private List<DiffRecord> AddParentFolders(List<DiffRecord> input, HashSet<SyncObjectId> changesNeeded)
        {
            IReadOnlyCollection<DiffRecord> reverseDiff = input.AsEnumerable().Reverse().ToList();

            HashSet<SyncObjectId> restoredParents = new HashSet<SyncObjectId>();
            HashSet<SyncObjectId> changedSiblings = new HashSet<SyncObjectId>();

            void AddParentFolder(SyncObjectId id, bool isSibling, bool isParent)
            {
                // All records for the id in reverse diff order; the first one supplies the parent
                // id and the name used for clash checks.
                List<DiffRecord> relevant = reverseDiff.Where(x => x.Object.SyncObject.Id == id).ToList();
                // Ids with no record or already handled stop here, which also ends the recursion.
                if (!relevant.Any() || changesNeeded.Contains(id))
                {
                    return;
                }

                if (isSibling)
                {
                    changedSiblings.Add(id);
                }

                if (isParent)
                {
                    restoredParents.Add(id);
                }

                // Added before any recursion so a chain of parents or siblings cannot revisit this
                // id.
                changesNeeded.Add(id);
                SyncObjectId parentId = relevant[0].Object.SyncObject.ParentId;
                DiffRecord.Create parent = reverseDiff.OfType<DiffRecord.Create>().FirstOrDefault(x => x.Object.SyncObject.Id == parentId);
                // Only a parent that is itself created in this diff is pulled in, and it inherits
                // the sibling flag of the current call.
                if (parent != null)
                {
                    AddParentFolder(parent.Object.SyncObject.Id, isSibling, true);
                }

                string name = relevant[0].Object.SyncObject.Name;
                // ToList snapshots the other unhandled records in the same folder, since the
                // recursive calls below add to changesNeeded while this loop runs.
                foreach (DiffRecord record in reverseDiff.Where(x => x.Object.SyncObject.ParentId == parentId).Where(x => x.Object.SyncObject.Id != id).Where(x => !changesNeeded.Contains(x.Object.SyncObject.Id)).ToList())
                {
                    // A deleted sibling with the same name, compared case-insensitively, is
                    // included together with every record beneath it.
                    if (record is DiffRecord.Delete && string.Equals(record.Object.SyncObject.Name, name, System.StringComparison.OrdinalIgnoreCase))
                    {
                        changesNeeded.Add(record.Object.SyncObject.Id);
                        changedSiblings.Add(record.Object.SyncObject.Id);
                        AddSiblingWithChildren(record.Object.SyncObject.Id);
                    }
                    else if (record is DiffRecord.Move && string.Equals(((DiffRecord.Move)record).Prev.SyncObject.Name, name, System.StringComparison.OrdinalIgnoreCase))
                    {
                        // A sibling moving away from the same name is expanded in turn, so its own
                        // parents and name clashes are pulled in too.
                        AddParentFolder(record.Object.SyncObject.Id, true, false);
                    }
                }
            }

            // Adds every descendant of the given id found in the diff, depth first, marking each
            // one as a changed sibling.
            void AddSiblingWithChildren(SyncObjectId childId)
            {
                reverseDiff.Where(x => x.Object.SyncObject.ParentId == childId)
                    .Select(x => x.Object.SyncObject.Id)
                    .ForEach(x =>
                    {
                        changesNeeded.Add(x);
                        changedSiblings.Add(x);
                        AddSiblingWithChildren(x);
                    });
            }

            // ToList fixes the starting records before expansion begins.
            foreach (DiffRecord record in reverseDiff.Where(x => x is DiffRecord.Apply || x is DiffRecord.Create || x is DiffRecord.Move).ToList())
            {
                AddParentFolder(record.Object.SyncObject.Id, false, false);
            }

            // Result order is records of pulled-in parents, then of siblings, then of every needed
            // id, each segment in reverse diff order. Parent and sibling ids are also in
            // changesNeeded, so their records appear in two segments.
            return reverseDiff.Where(x => restoredParents.Contains(x.Object.SyncObject.Id)).Concat(reverseDiff.Where(x => changedSiblings.Contains(x.Object.SyncObject.Id))).Concat(reverseDiff.Where(x => changesNeeded.Contains(x.Object.SyncObject.Id))).ToList();
        }

        /// <summary>
        /// Applies the request to an in-memory copy of the folder map, writes changed file and tree
        /// objects to the store, and returns the new root hash. A transient IOException becomes a
        /// DiskIOError result; any other exception propagates.
        /// </summary>
        public Result<ICreateTreeResponse, CreateTreeFailureReason> CreateUpdatedTree(CreateUpdatedTreeRequest request, ISyncStoreReader storeReader, ISyncStoreActions store)
        {
            try
            {
                bool filterDateOnlyChanges = request.FilterDateOnlyChanges;
                // Every id the request wants removed; those never actually found and removed are
                // reported back in the response.
                HashSet<SyncObjectId> idsToDelete = request.FoldersToDelete.Concat(request.DeletedProjectFolders).Concat(request.DeletedProjectFiles).ToHashSet();

                Dictionary<SyncObjectId, SyncFolderInfo> projectFolders = GetProjectFolderMap(storeReader, request.OriginalTreeHash);

                // Starts with folder ids only; files gain entries as they are added below.
                Dictionary<SyncObjectId, SyncObjectId> parentMap = projectFolders.ToDictionary(x => x.Key, y => y.Value.Parent ?? SyncObjectId.InvalidSyncObjectId); // Root directory is considered to have an Invalid parent

                // deletedIds holds removals that really happened; orphanedObjects holds changes
                // whose parent is being deleted or cannot be found.
                HashSet<SyncObjectId> deletedIds = new HashSet<SyncObjectId>();
                HashSet<SyncObjectId> orphanedObjects = new HashSet<SyncObjectId>();
                // Folders are applied before files so that a file can find a parent folder created
                // in the same request.
                foreach (ISyncFolder folder in request.ProjectFolders)
                {
                    if (idsToDelete.Contains(folder.Id))
                    {
                        deletedIds.Add(folder.Id);
                        continue;
                    }

                    SyncObjectId parentId = folder.ParentId;
                    // A folder whose parent is being deleted is not added and is reported as
                    // orphaned.
                    if (idsToDelete.Contains(folder.ParentId))
                    {
                        orphanedObjects.Add(folder.Id);
                        continue;
                    }

                    if (projectFolders.TryGetValue(folder.Id, out SyncFolderInfo folderInfo))
                    {
                        // The folder already exists clear the parent's hash and update the fields
                        SyncStoreTree tree = folderInfo.Tree; // Keep the tree the same
                        SyncObjectId? originalParentId = folderInfo.Parent;
                        // This runs before the date-only check, so the previous parent's hash is
                        // cleared even when the folder itself is skipped.
                        if (originalParentId != null && projectFolders.TryGetValue(originalParentId.Value, out SyncFolderInfo parentInfo))
                        {
                            parentInfo.Hash = null; // Invalidate the old parent's hash as the folder is being removed from it
                        }

                        // With date filtering, a folder whose metadata, name and parent all match
                        // keeps its entry and hash; e.g. a change only to ModifiedAt causes no
                        // rewrite.
                        if (filterDateOnlyChanges && folderInfo.Tree.ProviderMetadata == folder.ProviderMetadata && folderInfo.Name == folder.Name)
                        {
                            SyncObjectId? original = folderInfo.Parent;
                            SyncObjectId current = folder.ParentId;
                            if (original == current)
                            {
                                continue;
                            }
                        }

                        // The child list is kept from the existing tree; only timestamps and
                        // metadata come from the request.
                        folderInfo.Tree = new SyncStoreTree(folder.Id, tree.Objects, folder.CreatedAt, folder.ModifiedAt, folder.ProviderMetadata);
                        folderInfo.Name = folder.Name;
                        folderInfo.Hash = null; // Invalidate the hash and parent folder's hash so it gets recreated
                        folderInfo.Parent = folder.ParentId;
                        parentMap[folder.Id] = parentId; // Update the folder's data with the new folder structure
                        continue;
                    }

                    // A new folder starts with no children and a null hash, which forces it to be
                    // written during the rehash pass.
                    SyncStoreTree newTree = new SyncStoreTree(folder.Id, new List<SyncStoreTree.TreeItem>(), folder.CreatedAt, folder.ModifiedAt, folder.ProviderMetadata);
                    projectFolders[folder.Id] = new SyncFolderInfo(newTree, folder.Name, null, folder.ParentId);
                    parentMap[folder.Id] = parentId; // Update the folder's data with the new folder structure
                }

                foreach (ISyncFile file in request.ProjectFiles)
                {
                    if (idsToDelete.Contains(file.Id))
                    {
                        deletedIds.Add(file.Id);
                        continue;
                    }

                    SyncObjectId parentId = file.ParentId;
                    // A file is orphaned when its parent folder is neither in the original map nor
                    // created above, or when that parent is being deleted.
                    if (!projectFolders.TryGetValue(file.ParentId, out SyncFolderInfo parentFolder) || idsToDelete.Contains(file.ParentId))
                    {
                        orphanedObjects.Add(file.Id);
                        continue;
                    }

                    bool addFile = true;
                    // parentMap knows a file only if it was recorded earlier in this call; a hit
                    // means either an in-place update or a move.
                    if (parentMap.TryGetValue(file.Id, out SyncObjectId oldParent))
                    {
                        if (oldParent == parentId)
                        {
                            SyncStoreTree tree = parentFolder.Tree;
                            SyncStoreTree.TreeItem treeItem = tree.GetObjectById(file.Id);
                            // The map says the file lives in this folder but the tree has no such
                            // item, so the call fails with an InvalidOperationException, which the
                            // catch below does not handle.
                            if (treeItem is null)
                            {
                                throw new InvalidOperationException("Programming error updating an existing file in the tree");
                            }

                            // Date-only filtering compares version, metadata and size of the
                            // stored file object and the item's name; if all match, the tree and
                            // its hash are left alone.
                            if (filterDateOnlyChanges && store.ReadObject<SyncStoreFile>(new ObjectHash(treeItem.Hash)) is SyncStoreFile current && current.Version == file.Version && current.ProviderMetadata == file.ProviderMetadata && current.Size == file.Size && treeItem.Name == file.Name)
                            {
                                continue; // Nothing changed, just continue
                            }

                            SyncStoreFile newFile = new SyncStoreFile(file.Id, file.Version, file.Size, file.CreatedAt, file.ModifiedAt, file.ProviderMetadata);
                            ObjectHash fileHash = store.WriteObject(newFile);
                            SyncStoreTree.TreeItem newTreeItem = new SyncStoreTree.TreeItem(file.Name, file.Id, TreeItemType.File, fileHash);
                            tree.ReplaceObject(newTreeItem);
                            parentFolder.Hash = null; // Force a rebuild of the parent folder for its hash
                            // The item was replaced in place, so the add step below must not
                            // insert it again.
                            addFile = false;
                        }
                        else
                        {
                            // The file was moved
                            if (projectFolders.TryGetValue(oldParent, out SyncFolderInfo oldParentInfo))
                            {
                                // A moved file is taken out of its old folder here and added to
                                // its new folder below.
                                oldParentInfo.Tree.RemoveObjectById(file.Id);
                                oldParentInfo.Hash = null;
                            }
                        }
                    }

                    if (addFile)
                    {
                        SyncStoreFile newFile = new SyncStoreFile(file.Id, file.Version, file.Size, file.CreatedAt, file.ModifiedAt, file.ProviderMetadata);
                        ObjectHash fileHash = store.WriteObject(newFile);
                        SyncStoreTree.TreeItem newTreeItem = new SyncStoreTree.TreeItem(file.Name, file.Id, TreeItemType.File, fileHash);
                        parentFolder.Tree.AddObject(newTreeItem);
                        parentFolder.Hash = null;
                        parentMap[file.Id] = parentId; // Update the file's data with the new folder structure
                    }
                }

                // A file counts as deleted only if its parent folder was found; its parentMap
                // entry is dropped either way.
                foreach (SyncObjectId id in request.DeletedProjectFiles)
                {
                    if (parentMap.TryGetValue(id, out SyncObjectId parentId) && projectFolders.TryGetValue(parentId, out SyncFolderInfo folderToDeleteFrom))
                    {
                        folderToDeleteFrom.Tree.RemoveObjectById(id);
                        folderToDeleteFrom.Hash = null;
                        deletedIds.Add(id);
                    }

                    parentMap.Remove(id);
                }

                foreach (SyncObjectId id in request.DeletedProjectFolders)
                {
                    if (parentMap.TryGetValue(id, out SyncObjectId parentId) && projectFolders.TryGetValue(parentId, out SyncFolderInfo parentFolder))
                    {
                        // Removing the entry keeps the folder out of the rehash pass; its parent
                        // loses the item there because folder items are rebuilt only from
                        // folderGroups.
                        projectFolders.Remove(id);
                        parentFolder.Hash = null;
                        deletedIds.Add(id);
                    }

                    parentMap.Remove(id);
                }

                // For each hash only the first folder holding a matching item is changed; if that
                // item is a folder, its map entries are removed as well.
                foreach (string hash in request.ObjectHashesToDelete)
                {
                    foreach (SyncFolderInfo projectFolderInfo in projectFolders.Values)
                    {
                        SyncStoreTree.TreeItem treeItem = projectFolderInfo.Tree.GetObjectByHash(hash);
                        if (treeItem != null)
                        {
                            projectFolderInfo.Tree.RemoveObjectByHash(hash);
                            projectFolderInfo.Hash = null;
                            deletedIds.Add(treeItem.Id);
                            if (treeItem.Type == TreeItemType.Tree)
                            {
                                projectFolders.Remove(treeItem.Id);
                                parentMap.Remove(treeItem.Id);
                            }

                            break;
                        }
                    }
                }

                // The return value is not checked; rootFolder supplies the top-level folder ids
                // that seed the traversal order.
                storeReader.TryReadObject(request.OriginalTreeHash, out SyncStoreTree rootFolder);
                // Child folders grouped by parent id; entries with no parent or an invalid one are
                // left out, so they never appear as anyone's child.
                Dictionary<SyncObjectId, List<SyncFolderInfo>> folderGroups = projectFolders.Values.GroupBy(x => x.Parent ?? SyncObjectId.InvalidSyncObjectId)
                    .Where(x => x.Key != SyncObjectId.InvalidSyncObjectId).ToDictionary(x => x.Key, y => y.ToList());
                List<SyncFolderInfo> fullFolderList = GetFolderTraversalOrder(rootFolder.Objects.Where(x => x.Type == TreeItemType.Tree).Select(x => x.Id), folderGroups);
                HashSet<SyncObjectId> seenFolderIds = new HashSet<SyncObjectId>();
                (SyncFolderInfo Info, bool Updated) ProcessSyncFolder(SyncFolderInfo info)
                {
                    // Post-order: each child folder is processed first and reports whether it was
                    // rewritten. Marking the id as seen lets the outer loop skip folders already
                    // reached through recursion.
                    seenFolderIds.Add(info.Tree.Id);
                    if (!folderGroups.TryGetValue(info.Tree.Id, out List<SyncFolderInfo> folders))
                    {
                        folders = new List<SyncFolderInfo>();
                    }

                    List<(SyncFolderInfo Info, bool Updated)> results = folders.Select(x => ProcessSyncFolder(x)).ToList();

                    // A folder is rewritten when its hash was cleared or any child was rewritten.
                    // E.g. folder A has a valid hash and child B a null one: B is written and
                    // returns true, so A is written too.
                    if (info.Hash != null && !results.Exists(x => x.Updated))
                    {
                        // If no children were updated then this item wasn't either
                        // We can simply return the hash of this tree because nothing below it updated.
                        return (info, false);
                    }

                    // File items come from the folder's current tree, but folder items come only
                    // from the processed children, so moved or removed subfolders drop out.
                    // Sorting by Id fixes the item order of the written tree.
                    List<SyncStoreTree.TreeItem> childItems = info.Tree.Objects.Where(x => x.Type != TreeItemType.Tree)
                        .Concat(results.Select(x => SyncTreeInfoToTreeItem(x.Info))).OrderBy(x => x.Id).ToList();

                    SyncStoreTree newTree = new SyncStoreTree(info.Tree.Id, childItems,
                        info.Tree.CreatedAt, info.Tree.ModifiedAt, info.Tree.ProviderMetadata);

                    ObjectHash newHash = store.WriteObject(newTree);
                    info.Hash = newHash;

                    return (info, true);
                }

                // The Where filter runs lazily, so folders already processed as descendants of an
                // earlier entry are skipped.
                foreach (SyncFolderInfo rootInfo in fullFolderList.Where(x => !seenFolderIds.Contains(x.Tree.Id)))
                {
                    ProcessSyncFolder(rootInfo);
                }

                // With a new root, requested top-level folders not yet processed are re-parented
                // to it and processed, unless date filtering is on.
                if (request.NewRootFolderId != null)
                {
                    foreach (SyncObjectId id in request.RootFolderIdsToProcess)
                    {
                        if (seenFolderIds.Contains(id)) // If the folder was seen in the request
                        {
                            continue;
                        }

                        // The indexer throws KeyNotFoundException for an id missing from
                        // projectFolders, and the catch below does not handle it.
                        SyncFolderInfo info = projectFolders[id];
                        if (filterDateOnlyChanges)
                        {
                            // Skip processing unrequested folders if we are date filtering
                            continue;
                        }

                        // The new parent is set on a fresh SyncFolderInfo; the entry in
                        // projectFolders itself is not replaced.
                        info = new SyncFolderInfo(info.Tree, info.Name, info.Hash, request.NewRootFolderId);
                        ProcessSyncFolder(info);
                    }
                }

                ObjectHash updatedHash;
                // The new root supplies the hash only if every folder in the traversal list was
                // processed and the new root is in the map; otherwise the entry stored under
                // InvalidSyncObjectId, the root, is used.
                if (request.NewRootFolderId != null && fullFolderList.Count == seenFolderIds.Count && projectFolders.ContainsKey(request.NewRootFolderId.Value))
                {
                    // If we have a new root id, we need to create a new root item manually
                    updatedHash = SyncTreeInfoToTreeItem(projectFolders[request.NewRootFolderId.Value]).Hash;
                }
                else
                {
                    updatedHash = SyncTreeInfoToTreeItem(projectFolders[SyncObjectId.InvalidSyncObjectId]).Hash;
                }

                // Ids that were requested for deletion but never removed, plus orphaned objects,
                // are returned to the caller.
                CreateUpdatedTreeResponse
                    response = new CreateUpdatedTreeResponse(updatedHash, idsToDelete.Where(x => !deletedIds.Contains(x)).Concat(orphanedObjects));
                return new Result<ICreateTreeResponse, CreateTreeFailureReason>(response);
            }
            catch (IOException iox)
            {
                // Only transient storage errors become a failure result; the bare throw rethrows
                // any other IOException with its stack trace intact.
                if (StorageErrors.IsTransient(iox))
                {
                    return new Result<ICreateTreeResponse, CreateTreeFailureReason>(CreateTreeFailureReason.DiskIOError);
                }

                throw;
            }
        }

        /// <summary>
        /// Walks the given store tree objects hierarchy and reads and caches all ids and relative paths.
        /// </summary>
        /// <param name="storeReader">The sync store reader.</param>
        /// <param name="searchTerms">The object ids to search for.</param>
        /// <returns>Dictionary with resolved object ids and their relative paths.</returns>
        public ReadOnlyDictionary<SyncObjectId, RelativePath> ResolveKnownIdsFromProjectStore(
            ISyncStoreReader storeReader,
            HashSet<SyncObjectId> searchTerms)
        {
            Dictionary<SyncObjectId, RelativePath> result = new Dictionary<SyncObjectId, RelativePath>();

            // Depth first: each child's path is its parent's path plus its name, and every folder
            // is descended into whether or not it matched. The whole tree is always walked, and an
            // id found at more than one path keeps the last one visited.
            void ResolveKnownIdPath(ObjectHash folderHash, RelativePath path)
            {
                var folder = storeReader.ReadObject<SyncStoreTree>(folderHash);
                foreach (var child in folder.Objects)
                {
                    var childPath = new RelativePath(path, child.Name);
                    if (searchTerms.Contains(child.Id))
                    {
                        result[child.Id] = childPath;
                    }

                    if (child.Type == TreeItemType.Tree)
                    {
                        ResolveKnownIdPath(child.Hash, childPath);
                    }
                }
            }

            ResolveKnownIdPath(SyncStoreTree.RootTreeHash, RelativePath.Empty);
            return new ReadOnlyDictionary<SyncObjectId, RelativePath>(result);
        }

        /// <summary>
        /// Resolves the relative path of a sync store object.
        /// </summary>
        /// <param name="objectId">The id of the object.</param>
        /// <param name="storeReader">The sync store reader.</param>
        /// <returns>The relative path of the sync store object.</returns>
        public ISyncOperations.IResolveAmbiguousPathResult ResolveUniquePathFromStore(
            SyncObjectId objectId,
            ISyncStoreReader storeReader)
        {
            // Returns true when the id occurs exactly once in this subtree, with match holding its
            // path. False with match set means the id occurs more than once; false with match
            // unset means it was not found.
            bool IsIdMatch(ObjectHash folderHash, RelativePath path, out RelativePath match)
            {
                var folder = storeReader.ReadObject<SyncStoreTree>(folderHash);
                match = RelativePath.Empty;
                foreach (var child in folder.Objects)
                {
                    var childPath = new RelativePath(path, child.Name);
                    // A matching child is not searched further, so any further occurrence beneath
                    // it is not counted.
                    if (child.Id == objectId)
                    {
                        if (match.IsSet)
                        {
                            return false;
                        }

                        match = childPath;
                    }
                    else if (child.Type == TreeItemType.Tree)
                    {
                        bool found = IsIdMatch(child.Hash, childPath, out var subMatch);
                        // Ambiguity travels upward: either the subtree already found two matches,
                        // or it found one while this level already had one. E.g. the id under a/x
                        // and b/x: a yields a match, then b yields a second, so false is returned.
                        if (subMatch.IsSet && (!found || match.IsSet))
                        {
                            match = subMatch;
                            return false;
                        }

                        if (found)
                        {
                            match = subMatch;
                        }
                    }
                }

                return match.IsSet;
            }

            // An id that is not found and an id found more than once both produce
            // ResolvedUnknownPathResult.
            return IsIdMatch(SyncStoreTree.RootTreeHash, RelativePath.Empty, out var relativePath)
                ? new ISyncOperations.ResolvedUniquePathResult { Path = relativePath }
                : new ISyncOperations.ResolvedUnknownPathResult();
        }

        /// <summary>
        /// Response of CreateUpdatedTree, carrying the new root tree hash and a collection of
        /// object ids.
        /// </summary>
        public interface ICreateTreeResponse
        {
            IObjectHash TreeHash { get; }

            IReadOnlyCollection<SyncObjectId> OrphanedObjectIds { get; }
        }
    }
}
