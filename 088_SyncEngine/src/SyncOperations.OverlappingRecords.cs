using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions.Collections;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using System.Diagnostics.CodeAnalysis;

namespace SyncEngine
{
    public sealed partial class SyncOperations : ISyncOperations
    {
        /// <summary>
        /// Analyzes a set of DiffRecords to identify conflicting move and create operations,
        /// then restructures these operations to prevent conflicts by introducing temporary files
        /// and proper execution order
        /// </summary>
        /// <param name="records">The original collection of DiffRecords to process</param>
        /// <returns>A new collection of DiffRecords with conflicts resolved through temporary files</returns>
        public OverlappingRecordsResult FixOverlappingRecords(IReadOnlyCollection<DiffRecord> records)
        {
            HashSet<string> movePrevPaths = new HashSet<string>(records.OfType<DiffRecord.Move>().Select(m => m.PrevPath.Value), StringComparer.OrdinalIgnoreCase);
            HashSet<string> moveTargetPaths = new HashSet<string>(records.OfType<DiffRecord.Move>().Select(m => m.Path.Value), StringComparer.OrdinalIgnoreCase);
            HashSet<string> createPaths = new HashSet<string>(records.OfType<DiffRecord.Create>().Select(c => c.Path.Value), StringComparer.OrdinalIgnoreCase);
            HashSet<string> deletePaths = new HashSet<string>(records.OfType<DiffRecord.Delete>().Select(d => d.Path.Value), StringComparer.OrdinalIgnoreCase);

            // A path is overlapping when it is used by more than one kind of operation
            HashSet<string> overlappingPaths = new HashSet<string>(
                movePrevPaths.Intersect(moveTargetPaths, StringComparer.OrdinalIgnoreCase)
                    .Union(movePrevPaths.Intersect(createPaths, StringComparer.OrdinalIgnoreCase))
                    .Union(movePrevPaths.Intersect(deletePaths, StringComparer.OrdinalIgnoreCase))
                    .Union(moveTargetPaths.Intersect(createPaths, StringComparer.OrdinalIgnoreCase))
                    .Union(moveTargetPaths.Intersect(deletePaths, StringComparer.OrdinalIgnoreCase))
                    .AsHashSet(),
                StringComparer.OrdinalIgnoreCase);
            // With no path shared between operation kinds, the batch is returned in its original
            // order and no cycles are reported.
            if (overlappingPaths.Count == 0)
            {
                return new OverlappingRecordsResult(records.ToList(), new List<List<DiffRecord>>());
            }

            // Detect and resolve move cycles (direct swaps and longer cycles) atomically
            // localMoves
            // 1        A => B
            // 2        C => A
            // 3        B => C
            // Performing move 1 will fail as B is occupied. This fix opts to perform a move cycle resolution on localMoves 1-3
            List<DiffRecord.Move> localMovesProperty = records.OfType<DiffRecord.Move>().ToList();

            // Find all move cycles in the set of moves
            List<MoveCycle> moveCycles = MoveCycle.DetectCycles(localMovesProperty);
            // Track sync objects that were given a temporary name
            Dictionary<SyncObjectId, TemporarySyncObject> remappedSyncObjects = new Dictionary<SyncObjectId, TemporarySyncObject>();
            // Track processed moves to avoid re-processing
            HashSet<DiffRecord.Move> processedMoves = new HashSet<DiffRecord.Move>();
            // Track processed creates to avoid re-processing
            HashSet<DiffRecord.Create> processedCreates = new HashSet<DiffRecord.Create>();
            List<DiffRecord> result = new List<DiffRecord>();
            // Paths involved in cycles, also treated as occupied when placing the remaining moves and creates
            HashSet<string> processedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            List<List<DiffRecord>> cyclesToExecute = new List<List<DiffRecord>>();
            // Process detected cycles first
            foreach (MoveCycle cycle in moveCycles)
            {
                // Cycle moves go to the result ahead of every other record, so paths freed or
                // taken by a cycle are settled before anything else is placed.
                List<DiffRecord.Move> cycleResult = cycle.ExecuteCycle(remappedSyncObjects);// Validate cycle resolution before using it
                // Each object must end at the destination of its original move; a result that
                // leaves any object elsewhere is rejected.
                bool cycleValid = ValidateMoveCyclePreservesOriginalMoves(cycle.Moves, cycleResult);
                if (!cycleValid)
                {
                    // This should never happen
                    throw new InvalidOperationException($"Cycle validation failed for a move cycle starting with {cycle.Moves[0].Object.SyncObject.Name}");
                }
                result.AddRange(cycleResult);
                // Cycle paths count as occupied for the later moves and creates, which then take a
                // temporary name when they target one of these paths.
                processedPaths.UnionWith(cycle.GetInvolvedPaths());
                processedMoves.UnionWith(cycle.Moves);

                // Keep each cycle so it can be executed on its own
                cyclesToExecute.Add([.. cycleResult.Cast<DiffRecord>()]);
            }


            // Keys are overlapping paths that a move leaves from or a create writes to.
            Dictionary<string, List<DiffRecord>> possibleOverlapRecordsByPath = ComputeCreateMoveLookupDictionary(
                overlappingPaths: overlappingPaths,
                records: records);

            // Only look at overlapping paths that have a move or create starting there
            foreach (string path in overlappingPaths.Where(path => possibleOverlapRecordsByPath.ContainsKey(path)))
            {
                foreach (DiffRecord.Move record in possibleOverlapRecordsByPath[path].OfType<DiffRecord.Move>())
                {
                    // Moves leaving an overlapping path get their shadowing modified items moved
                    // aside before the remaining moves and creates are added.
                    TemporarilyMoveShadowingModifiedItems(record, result, remappedSyncObjects);
                }
            }

            // Handle remaining moves (non-cycle moves)
            foreach (DiffRecord.Move recordMove in localMovesProperty.Where(move => !processedMoves.Contains(move)))
            {
                HandleMove(recordMove, processedPaths, remappedSyncObjects, result);
            }

            // Handle remaining creates (non-cycle creates)
            foreach (DiffRecord.Create recordCreate in records.OfType<DiffRecord.Create>().Where(create => !processedCreates.Contains(create)))
            {
                // Creates run after moves, so a move that frees a path runs before a create
                // targeting that path.
                HandleCreate(recordCreate, processedPaths, remappedSyncObjects, result);
            }

            // Handle modifies (they don't need path conflict resolution)
            foreach (DiffRecord.Modify recordModify in records.OfType<DiffRecord.Modify>())
            {
                // Modifies keep their paths, so they need no temporary names.
                result.Add(recordModify);
            }

            // Handle deletes
            foreach (DiffRecord.Delete recordDelete in records.OfType<DiffRecord.Delete>())
            {
                // Deletes run last and use the temporary path of any object renamed earlier,
                // because by then that object sits under its temporary name.
                HandleDelete(recordDelete, remappedSyncObjects, result);
            }

            return new OverlappingRecordsResult(result, cyclesToExecute);

            static void HandleMove(
                DiffRecord.Move recMove,
                HashSet<string> occupiedPaths,
                Dictionary<SyncObjectId, TemporarySyncObject> remappedSyncObjects,
                List<DiffRecord> result)
            {
                // The occupied set starts as the cycle paths only and grows as moves and creates
                // are placed, so a move is detoured only when its destination is already taken at
                // this point in the sequence.
                if (occupiedPaths.Contains(recMove.Path.Value))
                {
                    // The destination is occupied: move to a temporary name first, then on to the destination
                    TemporarySyncObject temporary = TemporarySyncObject.CreateTempNameSyncObject(recMove.Object.SyncObject, recMove.Path);
                    DiffObject temporaryObject = new DiffObject(recMove.Object.Hash, recMove.Object.ParentHash, temporary.TempObject, recMove.Object.ParentSyncFolder);
                    remappedSyncObjects[recMove.Object.SyncObject.Id] = temporary;
                    result.Add(new DiffRecord.Move(temporaryObject, temporary.TempPath, recMove.Prev, recMove.PrevPath));

                    // The second move keeps the object's id but takes the file name from the
                    // destination path, because the first move gave it the temporary name.
                    SyncObject renamedSyncObject = CreateSyncObjectWithNewName(recMove.Object.SyncObject, recMove.Path);
                    DiffObject finalObject = new DiffObject(recMove.Object.Hash, recMove.Object.ParentHash, renamedSyncObject, recMove.Object.ParentSyncFolder);
                    result.Add(new DiffRecord.Move(finalObject, recMove.Path, temporaryObject, temporary.TempPath));
                    return;
                }

                // A plain move frees its source and takes its destination, so a later move or
                // create aimed at the freed source path runs without a temporary name.
                result.Add(recMove);
                occupiedPaths.Add(recMove.Path.Value);
                occupiedPaths.Remove(recMove.PrevPath.Value);
            }

            static void HandleCreate(
                DiffRecord.Create recCreate,
                HashSet<string> occupiedPaths,
                Dictionary<SyncObjectId, TemporarySyncObject> remappedSyncObjects,
                List<DiffRecord> result)
            {
                // Use the temporary parent folder when the parent has been given a temporary name
                SyncFolder? parentFolder;
                // A create with no parent folder stays without one even when other objects were
                // remapped.
                if (recCreate.Object.ParentSyncFolder == null)
                {
                    parentFolder = null;
                }
                else if (remappedSyncObjects.TryGetValue(recCreate.Object.SyncObject.ParentId, out TemporarySyncObject? remappedParent)
                    && remappedParent.TempObject is SyncFolder temporaryParentFolder)
                {
                    parentFolder = temporaryParentFolder;
                }
                else
                {
                    parentFolder = recCreate.Object.ParentSyncFolder;
                }

                if (occupiedPaths.Contains(recCreate.Path.Value))
                {
                    // The path is occupied: create under a temporary name, then move to the requested path
                    TemporarySyncObject temporary = TemporarySyncObject.CreateTempNameSyncObject(recCreate.Object.SyncObject, recCreate.Path);
                    // Both records use the resolved parent folder, so a child of a renamed folder
                    // lands under its temporary name.
                    DiffObject temporaryObject = new DiffObject(recCreate.Object.Hash, recCreate.Object.ParentHash, temporary.TempObject, parentFolder);
                    remappedSyncObjects[recCreate.Object.SyncObject.Id] = temporary;
                    result.Add(new DiffRecord.Create(temporaryObject, temporary.TempPath));

                    SyncObject renamedSyncObject = CreateSyncObjectWithNewName(recCreate.Object.SyncObject, recCreate.Path);
                    DiffObject finalObject = new DiffObject(recCreate.Object.Hash, recCreate.Object.ParentHash, renamedSyncObject, parentFolder);
                    result.Add(new DiffRecord.Move(finalObject, recCreate.Path, temporaryObject, temporary.TempPath));
                    return;
                }

                // A reference check is enough here: the parent is either the original instance or
                // a temporary folder from the remap table.
                if (!ReferenceEquals(parentFolder, recCreate.Object.ParentSyncFolder))
                {
                    DiffObject reparentedObject = new DiffObject(recCreate.Object.Hash, recCreate.Object.ParentHash, recCreate.Object.SyncObject, parentFolder);
                    result.Add(new DiffRecord.Create(reparentedObject, recCreate.Path));
                    return;
                }

                result.Add(recCreate);
                // Only a plain create marks its path occupied; the reparented and temporary-name
                // branches return first and leave it unmarked.
                occupiedPaths.Add(recCreate.Path.Value);
            }

            static void HandleDelete(
                DiffRecord.Delete recDelete,
                Dictionary<SyncObjectId, TemporarySyncObject> remappedSyncObjects,
                List<DiffRecord> result)
            {
                // Delete the object under its temporary name if it has been given one
                if (remappedSyncObjects.TryGetValue(recDelete.Object.SyncObject.Id, out TemporarySyncObject? temporary))
                {
                    DiffObject temporaryObject = new DiffObject(recDelete.Object.Hash, recDelete.Object.ParentHash, temporary.TempObject, recDelete.Object.ParentSyncFolder);
                    result.Add(new DiffRecord.Delete(temporaryObject, temporary.TempPath));
                    return;
                }

                result.Add(recDelete);
            }
        }
        /// <summary>
        /// Builds a dictionary mapping overlapping paths to lists of <see cref="DiffRecord"/>s that are
        /// <see cref="DiffRecord.Create"/>s or <see cref="DiffRecord.Move"/>s where the path is either
        /// the previous path (for moves) or the current path (for creates).
        /// </summary>
        /// <param name="overlappingPaths">Set of paths identified as overlapping.</param>
        /// <param name="records">The list of diff records.</param>
        /// <returns>Dictionary of path to overlapping records.</returns>
        [SuppressMessage("Style", "IDE0008", Justification = "Avoid pattern matching and defer to .Value to avoid runtime nullability checks on a hot path")]
        private static Dictionary<string, List<DiffRecord>> ComputeCreateMoveLookupDictionary(
    HashSet<string> overlappingPaths,
    IReadOnlyCollection<DiffRecord> records)
        {
            Dictionary<string, List<DiffRecord>> lookup = new Dictionary<string, List<DiffRecord>>(StringComparer.OrdinalIgnoreCase);

            if (overlappingPaths.Any())
            {
                foreach (DiffRecord record in records)
                {
                    // Moves are keyed by where they start and creates by where they write; deletes
                    // and modifies are never keyed.
                    string? pathKey = record is DiffRecord.Move move
                        ? move.PrevPath?.Value
                        : record is DiffRecord.Create create
                            ? create.Path?.Value
                            : null;

                    if (pathKey != null && overlappingPaths.Contains(pathKey))
                    {
                        if (!lookup.TryGetValue(pathKey, out var list))
                        {
                            // Most overlapping paths hold one or two records, so a small initial
                            // capacity is used.
                            lookup[pathKey] = list = new List<DiffRecord>(capacity: 2);
                        }

                        list.Add(record);
                    }
                }
            }

            return lookup;
        }
        /// <summary>
        /// Validates that move cycle execution preserves all original move operations.
        /// If any original moves are missing, cycle execution failed.
        /// </summary>
        private static bool ValidateMoveCyclePreservesOriginalMoves(
            IReadOnlyList<DiffRecord.Move> originalMoves,
            IReadOnlyList<DiffRecord.Move> cycleResults)
        {
            // An empty list on either side is treated as valid rather than as a failure.
            if ((originalMoves.Count == 0) || (cycleResults.Count == 0))
            {
                return true;
            }

            // Build a mapping of SyncObjectId -> final destination path from original moves
            Dictionary<SyncObjectId, string> expectedFinalPaths = new Dictionary<SyncObjectId, string>();
            foreach (DiffRecord.Move originalMove in originalMoves)
            {
                expectedFinalPaths[originalMove.Object.SyncObject.Id] = originalMove.Path.Value;
            }

            // Build a mapping of what cycle results actually produce
            Dictionary<SyncObjectId, string> cycleFinalPaths = new Dictionary<SyncObjectId, string>();

            // Start with original paths
            foreach (DiffRecord.Move originalMove in originalMoves)
            {
                // Objects that no cycle move touches are treated as staying at their previous
                // path.
                cycleFinalPaths[originalMove.Object.SyncObject.Id] = originalMove.PrevPath.Value;
            }

            // Apply cycle results to see where things actually end up
            foreach (DiffRecord.Move cycleResult in cycleResults)
            {
                // Later moves overwrite earlier ones, so only the last move per object counts; for
                // A => temp, temp => B the object ends at B.
                cycleFinalPaths[cycleResult.Object.SyncObject.Id] = cycleResult.Path.Value;
            }

            // Check if all original moves are preserved in cycle results
            foreach (SyncObjectId syncId in expectedFinalPaths.Keys)
            {
                if (!cycleFinalPaths.TryGetValue(syncId, out var actualFinalPath))
                {
                    return false;
                }

                string expectedFinalPath = expectedFinalPaths[syncId];

                // Paths are compared ignoring case, matching the path sets built for the batch.
                if (!string.Equals(actualFinalPath, expectedFinalPath, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a new SyncObject (SyncFile or SyncFolder) with an updated name based on the target path
        /// </summary>
        /// <param name="originalSyncObject">The original sync object (must be SyncFile or SyncFolder)</param>
        /// <param name="targetPath">The target path containing the new file name</param>
        /// <returns>A new SyncObject instance with the updated name</returns>
        private static SyncObject CreateSyncObjectWithNewName(SyncObject originalSyncObject, RelativePath targetPath)
        {
            // Only the last segment of the target path becomes the new name; the parent stays
            // given by ParentId.
            string newFileName = Path.GetFileName(targetPath.Value);

            return originalSyncObject switch
            {
                SyncFile syncFile => new SyncFile(syncFile.Id, syncFile.ParentId, syncFile.ProviderMetadata, newFileName, syncFile.Size, syncFile.Version, syncFile.CreatedAt, syncFile.ModifiedAt),
                SyncFolder syncFolder => new SyncFolder(syncFolder.Id, syncFolder.ParentId, syncFolder.ProviderMetadata, newFileName, syncFolder.CreatedAt, syncFolder.ModifiedAt),
                _ => throw new InvalidOperationException("SyncObject must be a SyncFolder or SyncFile")
            };
        }

        /// <summary>
        /// Creates a new version of a level taking into account changes needed for an updated request.
        /// </summary>
        /// <param name="request">A request specifying what the calling code would like the tree to look like.</param>
        /// <param name="store">The backing local file sync database.</param>
        /// <returns>A response specifying the new state of the tree.</returns>
        public ICreateUpdatedTreeResponse CreateUpdatedTree(CreateUpdatedTreeRequest request, ISyncStoreActions store)
        {
            SyncStoreCommit commit = store.ReadObject<SyncStoreCommit>(request.CommitHash);

            bool filterDateOnlyChanges = request.Options.Contains(CreateUpdatedTreeRequest.Option.FilterDateOnlyChanges);

            var orphanedObjects = new HashSet<SyncObjectId>();
            // Load into a set for easy querying
            (var projectFolders, var parentMap) = LoadFoldersAndParseTreeItems(commit.Tree, store);

            // Patches the project folders and files whose ids have changed in the cloud.
            PatchSyncObjectsIfNeeded(request, projectFolders, parentMap, store);

            // There shouldn't be any duplicates
            if (projectFolders.Values.GroupBy(x => x.Tree.Id).Any(g => g.Count() > 1))
            {
                throw new ArgumentException("Tree contained duplicate folder ids");
            }

            var idsToDelete = request.DeletedProjectFolders.Concat(request.DeletedProjectFiles).AsHashSet();
            var deletedIds = new HashSet<SyncObjectId>();

            // Deletes run before additions and moves; ids that cannot be deleted here are returned
            // by leaving them out of deletedIds.
            DeleteFoldersAndChildrenBasedOnEventualNotificationChangesAndRemoveParentTreeEntries(store, idsToDelete, projectFolders, deletedIds, orphanedObjects);

            ApplyAdditionsBasedOnEventualNotificationChanges(store, filterDateOnlyChanges, request, projectFolders, parentMap, orphanedObjects);
            ApplyMoveBasedOnRequest(store, filterDateOnlyChanges, request, projectFolders, parentMap);

            // In case a SyncOperation died during a batch mode sync, it may have left many invalid sync objects in the SyncDb
            DeleteObjectsInADeletedFolder(store, projectFolders, parentMap);

            // Now delete folders and "orphaned" folders
            RemoveObjectsThatDoNotExistInTheCloudAndUpdateFolderMetadata(store, projectFolders, parentMap, orphanedObjects);

            var foldersWithParent = projectFolders.Values.Where(x => x.Parent.HasValue).ToList();
            var folderGroups = foldersWithParent
                .GroupBy(k => k.Parent.GetValueOrDefault(), v => v)
                .ToDictionary(k => k.Key, v => v.ToList());
            var seenFolderIds = new HashSet<SyncObjectId>();

            // Serialize the hierarchy accounting for cycles (which should be unsupported)
            (SyncFolderInfo tree, bool) serializedRoot = CalculateHierarchyChangesForBranch(store, projectFolders[store.TreeObjectRootId], folderGroups, seenFolderIds);

            // If any stand-alone tree project folders exist where the parent no longer matches our cache, add them to the changes to save
            var orphanedTrees = projectFolders.Values.Where(x => x.Parent.HasValue && parentMap.TryChangeParent(x.Tree.Id, out var _, x.Parent.Value)).ToList();
            orphanedObjects.UnionWith(orphanedTrees.Select(x => x.Tree.Id));
            orphanedObjects.UnionWith(orphanedTrees.SelectMany(x => x.Tree.Objects.Where(c => c.Type == TreeItemType.File)).Select(x => x.Id));

            // The root must have a hash once serialized; a missing one throws instead of returning
            // an empty response.
            return new CreateUpdatedTreeResponse(
                (ObjectHash)serializedRoot.tree.Hash.GetNonNullOrThrow(nameof(SyncFolderInfo.Hash), nameof(CreateUpdatedTree)),
                orphanedObjects,
                idsToDelete.Except(deletedIds).ToList());
        }

        private static void PatchSyncObjectsIfNeeded(
            CreateUpdatedTreeRequest request,
            Dictionary<SyncObjectId, SyncFolderInfo> projectFolders,
            Dictionary<SyncObjectId, SyncObjectId> parentMap,
            ISyncStoreActions store)
        {
            // Ensure the "SyncObjectId" provided in the "PatchedProjectIds" has a matching sync object
            // This exists because some operations allow the IDs to mutate
            // The cloud returns a mapping of the new IDs given to the objects, which are stored in the "PatchedProjectIds"
            // and processed here to make the local trees match for the pre-existing objects downloaded from the cloud
            foreach (var patched in request.PatchedProjectIds)
            {
                var oldId = patched.Key;
                if (projectFolders.TryGetValue(oldId, out var proj))
                {
                    // The project folder has changed its ID, we need to rename it in the cache
                    // The tree keeps its objects and dates and takes the patched provider metadata
                    var oldTree = proj.Tree;
                    var newId = patched.Value.Id;
                    // The hash is cleared so the folder is written again under its new id.
                    proj.Tree = new SyncStoreTree(newId, oldTree.Objects, oldTree.CreatedAt, oldTree.ModifiedAt, patched.Value.ProviderMetadata);
                    proj.Hash = null;

                    projectFolders.Remove(oldId);
                    // Re-keying the folder alone is not enough; its children in parentMap and its
                    // child folders' Parent must point to the new id.
                    projectFolders.Add(newId, proj);

                    foreach (var item in proj.Tree.Objects)
                    {
                        parentMap[item.Id] = newId;
                        if (item.Type == TreeItemType.Tree && projectFolders.TryGetValue(item.Id, out var p))
                        {
                            p.Parent = newId;
                        }
                    }
                }
                else if (parentMap.TryGetValue(oldId, out var parent) && projectFolders.TryGetValue(parent, out var folder))
                {
                    var tree = folder.Tree;
                    // An id recorded in parentMap must also be found in its parent's tree; a
                    // mismatch is treated as a programming error.
                    var item = tree.GetObjectById(patched.Key);
                    if (item == null)
                    {
                        throw new InvalidOperationException("Programming error patching an existing file in a tree");
                    }

                    ObjectHash hash = new ObjectHash(item.Hash);
                    // Only file entries are patched in this branch; a patched id whose stored
                    // object is not a file is left unchanged.
                    if (store.ReadObject<ISyncStoreObject>(hash) is SyncStoreFile file)
                    {
                        // Retain the rest of the properties besides "ID" + "CustomProperties"
                        var newObj = new SyncStoreFile(patched.Value.Id, file.Version, file.Size, file.CreatedAt, file.ModifiedAt, patched.Value.ProviderMetadata);

                        // The new file object is stored first so the tree entry can refer to its
                        // hash.
                        var newHash = store.WriteObject(newObj);
                        tree.RemoveObjectById(file.Id);
                        // Retain the name and type of the original entry
                        var updated = new SyncStoreTree.TreeItem(item.Name, newObj.Id, item.Type, (string)newHash);
                        tree.AddObject(updated);
                        parentMap.Remove(oldId);
                        parentMap[patched.Value.Id] = parent;
                        // Clearing the parent's hash marks that tree as changed so it is
                        // serialized again.
                        folder.Hash = null;
                    }
                }
            }
        }
    }
}
