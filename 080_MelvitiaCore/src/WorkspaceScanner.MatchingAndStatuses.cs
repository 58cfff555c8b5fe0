/*
 * Reconciles scanned workspace objects with the sync store, and turns diff records into per-path
 * statuses. MergeMetadataOnlyFiles and ReconcilePossibleMatches rewrite ModifiedObjectInfo entries
 * so that they carry store identities, provider metadata and placeholder operations. They look
 * objects up through the PathToHash, FileByHash, TreeByHash and HashToPath maps of
 * WorkspaceScannerDatabaseCollections. The three status helpers share a seenRecords set keyed by
 * GenerateRecordIdentifier, so the helper that runs first claims a record and later helpers skip
 * it; each claimed record also adds its object id to seenSyncObjectIds.
 * ClearTrackedPathsAndHintRescans clears tracker paths and records a rescan hint for each given
 * path.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions.Collections;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using SyncEngine.Scanning;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Melvitia.Core
{
    internal partial class WorkspaceScanner : IVirtualFileSystemComparer
    {
        /// <summary>
        /// Returns the modified objects extended by the metadata-only entries. Each such entry is
        /// resolved to a store-backed file, passed through, turned into a delete, or given a fresh
        /// temporary identity. When there are no metadata-only entries, the input list instance
        /// itself is returned, so callers must not assume they get a copy. Metadata-only values are
        /// cast to SyncFile in the first and last branches, so a non-file value there throws
        /// InvalidCastException.
        /// </summary>
        internal static List<WorkspaceScanner.ModifiedObjectInfo> MergeMetadataOnlyFiles(List<WorkspaceScanner.ModifiedObjectInfo> modifiedObjects, Dictionary<SyncObjectId, WorkspaceScanner.ModifiedObjectInfo> metadataOnlyFiles, WorkspaceScannerDatabaseCollections collections)
        {
                    if (!metadataOnlyFiles.Any<KeyValuePair<SyncObjectId, WorkspaceScanner.ModifiedObjectInfo>>())
                    {
                        return modifiedObjects;
                    }

                    HashSet<SyncObjectId> encounteredObjectIds = metadataOnlyFiles.Keys.AsHashSet<SyncObjectId>();
                    // Collects, from every stored tree, the child items whose id is one of the
                    // metadata-only keys. ToDictionary throws on a duplicate key, so an id that
                    // appears under two stored trees fails the whole merge.
                    Dictionary<SyncObjectId, SyncStoreTree.TreeItem> dictionary = (from x in collections.TreeByHash.Values.SelectMany<SyncStoreTree, SyncStoreTree.TreeItem>((SyncStoreTree x) => x.Objects)
                                                                                                                               where encounteredObjectIds.Contains(x.Id)
                                                                                                                               select x).ToDictionary((SyncStoreTree.TreeItem k) => k.Id, (SyncStoreTree.TreeItem v) => v);
                    // From here on the result is a new list, and the caller's list is not changed.
                    List<WorkspaceScanner.ModifiedObjectInfo> list = new List<WorkspaceScanner.ModifiedObjectInfo>(modifiedObjects);
                    foreach (KeyValuePair<SyncObjectId, WorkspaceScanner.ModifiedObjectInfo> keyValuePair in metadataOnlyFiles)
                    {
                        SyncStoreTree.TreeItem treeItem;
                        // A stored tree item means the store knows this object, and the item's
                        // hash leads to its stored file record.
                        if (dictionary.TryGetValue(keyValuePair.Key, out treeItem))
                        {
                            SyncStoreFile syncStoreFile;
                            // A tree item whose hash has no file record aborts the merge with
                            // ArgumentException instead of being skipped.
                            if (!collections.FileByHash.TryGetValue(treeItem.Hash, out syncStoreFile))
                            {
                                throw new ArgumentException("Unable to find the object for hash " + treeItem.Hash);
                            }

                            SyncFile syncFile = (SyncFile)keyValuePair.Value.SyncObject;
                            // Mixes two sources: id, provider metadata (null becomes empty),
                            // version and timestamps come from the store record, while parent id,
                            // name and size come from the scanned file. The entry is marked Keep.
                            SyncFile syncObject = new SyncFile(syncStoreFile.Id, syncFile.ParentId, syncStoreFile.ProviderMetadata ?? string.Empty, syncFile.Name, syncFile.Size, syncStoreFile.Version, syncStoreFile.CreatedAt, syncStoreFile.ModifiedAt);
                            list.Add(new WorkspaceScanner.ModifiedObjectInfo(keyValuePair.Value.Path, syncObject, keyValuePair.Value.PossibleMatch, WorkspaceScanner.PlaceholderOperation.Keep, keyValuePair.Value.GatheredEntity));
                        }
                        else if (keyValuePair.Value.PlaceholderOperation == WorkspaceScanner.PlaceholderOperation.CreateOrReplace)
                        {
                            // The object is unknown to the store but already marked
                            // CreateOrReplace, so the entry is passed through unchanged, including
                            // its PossibleMatch.
                            list.Add(keyValuePair.Value);
                        }
                        else
                        {
                            var temp = keyValuePair.Value;
                            // The object is unknown to the store and not CreateOrReplace. A
                            // dehydrated entity has no local content to keep, so it becomes a
                            // Delete with no possible match.
                            if (!keyValuePair.Value.GatheredEntity.IsHydrated)
                            {
                                list.Add(new ModifiedObjectInfo(temp.Path, temp.SyncObject, null, PlaceholderOperation.Delete, temp.GatheredEntity));
                            }
                            else
                            {
                                // A hydrated entity keeps its content by being recreated under a
                                // temporary unique id, with empty metadata, version 0 and the
                                // scanned timestamps.
                                var temporaryId = FileSystemId.MakeTemporaryUniqueId();
                                SyncFile syncFile = (SyncFile)keyValuePair.Value.SyncObject;
                                SyncFile syncObject = new(temporaryId, syncFile.ParentId, string.Empty, syncFile.Name, syncFile.Size, 0, syncFile.CreatedAt, syncFile.ModifiedAt);
                                list.Add(new WorkspaceScanner.ModifiedObjectInfo(temp.Path, syncObject, null, PlaceholderOperation.CreateOrReplace, temp.GatheredEntity));
                            }
                        }
                    }

                    return list;
        }

        /// <summary>
        /// Rewrites modifiedObjects in place in two passes. Replaced entries are removed and
        /// re-added at the end of the list, and every replacement carries a null PossibleMatch.
        /// Pass one: entries with a PossibleMatch whose path already maps to a stored file or tree
        /// take that stored id and metadata. Pass two: the entries left take their PossibleMatch
        /// id, and encounteredObjectIds is updated so later entries with the same match id are not
        /// adopted. Both loops walk a ToList snapshot because the list changes inside them.
        /// </summary>
        internal static void ReconcilePossibleMatches(HashSet<SyncObjectId> encounteredObjectIds, List<ModifiedObjectInfo> modifiedObjects, WorkspaceScannerDatabaseCollections collections, ILogger logger)
        {
                    foreach (var modifiedObject in modifiedObjects.Where(obj => obj.PossibleMatch is not null).ToList())
                    {
                        // Both PathToHash and FileByHash must hit. If the path maps to a hash with
                        // no file record, the entry is left untouched for pass two. A file whose
                        // path is not in PathToHash falls to the folder test, which fails, so it
                        // also stays for pass two.
                        if (modifiedObject.SyncObject is SyncFile modifiedObjectFile && collections.PathToHash.TryGetValue(modifiedObject.Path, out string? metaFile))
                        {
                            if (collections.FileByHash.TryGetValue(metaFile, out var dataFile))
                            {
                                string? metadata = dataFile.ProviderMetadata;
                                // In this pass the stored id wins over the possible match. Name,
                                // size, version, parent and timestamps stay from the scan, and the
                                // placeholder operation is carried over.
                                modifiedObjects.Remove(modifiedObject);
                                modifiedObjects.Add(
                                    new ModifiedObjectInfo(
                                        modifiedObject.Path,
                                        new SyncFile(
                                            dataFile.Id,
                                            modifiedObjectFile.ParentId,
                                            metadata ?? string.Empty,
                                            modifiedObjectFile.Name,
                                            modifiedObjectFile.Size,
                                            modifiedObjectFile.Version,
                                            modifiedObjectFile.CreatedAt,
                                            modifiedObjectFile.ModifiedAt),
                                        null,
                                        modifiedObject.PlaceholderOperation,
                                        modifiedObject.GatheredEntity));
                            }
                        }
                        else if (modifiedObject.SyncObject is SyncFolder modifiedObjectFolder
                            && collections.PathToHash.TryGetValue(modifiedObject.Path, out string? metaFolder)
                            && collections.TreeByHash.TryGetValue(metaFolder, out var dataFolder))
                        {
                            // Same rewrite for folders through TreeByHash. A folder whose hash has
                            // no tree record stays for pass two.
                            string? metadata = dataFolder.ProviderMetadata;
                            modifiedObjects.Remove(modifiedObject);
                            modifiedObjects.Add(
                                    new ModifiedObjectInfo(
                                        modifiedObject.Path,
                                        new SyncFolder(
                                            dataFolder.Id,
                                            modifiedObjectFolder.ParentId,
                                            metadata ?? string.Empty,
                                            modifiedObjectFolder.Name,
                                            modifiedObjectFolder.CreatedAt,
                                            modifiedObjectFolder.ModifiedAt),
                                        null,
                                        modifiedObject.PlaceholderOperation,
                                        modifiedObject.GatheredEntity));
                        }
                    }

                    // The snapshot is taken after pass one, so it holds only the entries pass one
                    // did not resolve, since those replacements have a null PossibleMatch.
                    foreach (var modifiedObject in modifiedObjects.Where(obj => obj.PossibleMatch is not null).ToList())
                    {
                        // If the match id is already encountered, another object owns that
                        // identity. Temporary ids are never adopted.
                        // An entry already replaced while re-pointing a parent folder's children
                        // is no longer in the list and is skipped.
                        if (modifiedObject.PossibleMatch is not null && modifiedObjects.Contains(modifiedObject) && !encounteredObjectIds.Contains(modifiedObject.PossibleMatch.Id) && !FileSystemId.IsTemporaryUniqueId(modifiedObject.PossibleMatch.Id))
                        {
                            modifiedObjects.Remove(modifiedObject);
                            if (modifiedObject.SyncObject is SyncFile file)
                            {
                                // The flag only feeds the trace log. The replacement takes its
                                // metadata from the store record, not from the scanned file.
                                var metadataMatch = !string.IsNullOrEmpty(file.ProviderMetadata);

                                if (metadataMatch)
                                {
                                    logger.Log(LogType.Trace, "Original syncObject {name} (v{version}) already has metadata, this may not necessarily be an issue", file.Name, file.Version);
                                }

                                SyncStoreFile? existingFileDbObject = null;
                                // TryGetValue leaves hash null when the path is unknown. If the
                                // path is known but FileByHash lacks that hash, hash stays set,
                                // the fallback below is not tried, and metadata ends up null.
                                if (collections.PathToHash.TryGetValue(modifiedObject.Path,out string hash))
                                {
                                    collections.FileByHash.TryGetValue(hash, out existingFileDbObject);
                                }

                                if (hash is null)
                                {
                                    // When the scanned path has no store entry, the possible
                                    // match's own hash is used to find a store record and its
                                    // metadata.
                                    hash = modifiedObject.PossibleMatch.Hash;
                                    if (collections.FileByHash.TryGetValue(hash, out existingFileDbObject))
                                    {
                                        logger.Log(LogType.Trace, "Found syncObject for {path} using PossibleMatch.", modifiedObject.Path);
                                    }
                                }

                                var metadata = existingFileDbObject?.ProviderMetadata;

                                if (string.IsNullOrEmpty(metadata))
                                {
                                    logger.Log(LogType.Trace, "New metadata for database object at path {path} is null", modifiedObject.Path);
                                }

                                // A HashToPath hit means the resolved hash still has a stored
                                // path. It is logged at Error level, but adoption of the match id
                                // goes ahead.
                                if (collections.HashToPath.TryGetValue(hash, out var pruned))
                                {
                                    logger.Log(LogType.Error, "Found possible match {possibleMatchPath} for modified object at {moddedObjectPath}", pruned, modifiedObject.Path);
                                }

                                // The new file takes the possible match's id and the store
                                // metadata, or an empty string if there is none. All other fields
                                // come from the scan.
                                modifiedObjects.Add(
                                    new ModifiedObjectInfo(
                                        modifiedObject.Path,
                                        new SyncFile(
                                            modifiedObject.PossibleMatch.Id,
                                            file.ParentId,
                                            metadata ?? "",
                                            file.Name,
                                            file.Size,
                                            file.Version,
                                            file.CreatedAt,
                                            file.ModifiedAt),
                                        null,
                                        modifiedObject.PlaceholderOperation,
                                        modifiedObject.GatheredEntity));

                                // The scanned id is released from encounteredObjectIds and the
                                // match id is added below, so the set follows the adopted
                                // identity.
                                encounteredObjectIds.Remove(file.Id);
                            }
                            else if (modifiedObject.SyncObject is SyncFolder folder)
                            {
                                var preExistingFolderId = modifiedObject.SyncObject.Id;
                                var newFolderId = modifiedObject.PossibleMatch.Id;

                                // Children are re-pointed only when the id actually changes.
                                if (preExistingFolderId != newFolderId)
                                {
                                    // explore all modifiedObjects that have a ParentId matching the previous id and update to newFolderId
                                    foreach (var changedObject in modifiedObjects.Where(mod => mod.SyncObject.ParentId.Equals(preExistingFolderId)).ToArray())
                                    {
                                        if (changedObject.SyncObject is SyncFile fileObject)
                                        {
                                            modifiedObjects.Remove(changedObject);
                                            modifiedObjects.Add(
                                                new ModifiedObjectInfo(
                                                    changedObject.Path,
                                                    new SyncFile(
                                                        fileObject.Id,
                                                        newFolderId,
                                                        fileObject.ProviderMetadata,
                                                        fileObject.Name,
                                                        fileObject.Size,
                                                        fileObject.Version,
                                                        fileObject.CreatedAt,
                                                        fileObject.ModifiedAt),
                                                    null,
                                                    changedObject.PlaceholderOperation,
                                                    changedObject.GatheredEntity));
                                        }
                                        else if (changedObject.SyncObject is SyncFolder folderObject)
                                        {
                                            modifiedObjects.Remove(changedObject);
                                            modifiedObjects.Add(
                                                new ModifiedObjectInfo(
                                                    changedObject.Path,
                                                    new SyncFolder(
                                                        folderObject.Id,
                                                        newFolderId,
                                                        folderObject.ProviderMetadata,
                                                        folderObject.Name,
                                                        folderObject.CreatedAt,
                                                        folderObject.ModifiedAt),
                                                    null,
                                                    changedObject.PlaceholderOperation,
                                                    changedObject.GatheredEntity));
                                        }
                                    }
                                }
                                // Ensure that providerMetadata is preserved
                                var existingMetadata = string.Empty;
                                // Metadata already on the scanned folder is kept. Otherwise the
                                // store is searched as in the file branch: first by the scanned
                                // path, then by the possible match's hash.
                                if (!string.IsNullOrEmpty(folder.ProviderMetadata))
                                {
                                    existingMetadata = folder.ProviderMetadata;
                                }
                                else
                                {
                                    SyncStoreTree? existingDbFolder = null;
                                    if (collections.PathToHash.TryGetValue(modifiedObject.Path, out string hash))
                                    {
                                        collections.TreeByHash.TryGetValue(hash, out existingDbFolder);
                                    }

                                    if (hash is null)
                                    {
                                        hash = modifiedObject.PossibleMatch.Hash;
                                        if (collections.TreeByHash.TryGetValue(hash, out existingDbFolder))
                                        {
                                            logger.Log(LogType.Trace, "Found syncObject for {path} using PossibleMatch.", modifiedObject.Path);
                                        }
                                    }

                                    // A missing tree record gives empty metadata, never null.
                                    existingMetadata = existingDbFolder?.ProviderMetadata ?? string.Empty;
                                }

                                // The folder takes the match id, while parent, name and timestamps
                                // come from the scan. Its children already point at this id from
                                // the loop above.
                                var modifiedObjectToAdd = new ModifiedObjectInfo(
                                       modifiedObject.Path,
                                       new SyncFolder(
                                           newFolderId,
                                           folder.ParentId,
                                           existingMetadata,
                                           folder.Name,
                                           folder.CreatedAt,
                                           folder.ModifiedAt),
                                       null,
                                       modifiedObject.PlaceholderOperation,
                                       modifiedObject.GatheredEntity);
                                modifiedObjects.Add(modifiedObjectToAdd);

                                // Releases the folder's old id, which mirrors the file branch.
                                encounteredObjectIds.Remove(folder.Id);
                            }

                            if (modifiedObject.PossibleMatch is not null)
                            {
                                // Claims the match id, so later snapshot entries with the same
                                // PossibleMatch id fail the encounteredObjectIds check. The set's
                                // name and the logger are passed for the duplicate case.
                                encounteredObjectIds.AddAndLogMoreDetailsOnDuplicate(modifiedObject.PossibleMatch.Id, nameof(encounteredObjectIds), logger);
                            }
                        }
                    }
        }
        /// <summary>
        /// Builds the key used to deduplicate diff records across the status helpers: object id,
        /// path and concrete record type joined by hyphens. For example, a Move at docs/a.txt gives
        /// "&lt;id&gt;-docs/a.txt-Move". The same object at the same path under two record types
        /// yields two distinct keys.
        /// </summary>
        internal static string GenerateRecordIdentifier(DiffRecord o)
        {
                    return $"{o.Object.SyncObject.Id}-{o.Path.Value}-{o.GetType().Name}";
        }
        /// <summary>
        /// Adds a Pending status for each change whose key is new to seenRecords. Add returns false
        /// for a key already claimed, so duplicates within curChanges are skipped, and so are
        /// records that another helper has already given a status. Each status is filed under its
        /// own Path.
        /// </summary>
        internal static void AddPendingStatuses(FolderPath scanPath, List<DiffRecord> curChanges, HashSet<string> seenRecords, Dictionary<string, List<CompareWorkspaceResult.ObjectStatus>> mapPathToObjectStatuses, HashSet<SyncObjectId> seenSyncObjectIds)
        {
                                        foreach (var change in curChanges)
                        {
                            var recordId = GenerateRecordIdentifier(change);
                            if (seenRecords.Add(recordId))
                            {
                                var value = new CompareWorkspaceResult.ObjectStatus.Pending(change, scanPath);
                                AddObjectStatusForPath(mapPathToObjectStatuses, value.Path, value);
                                seenSyncObjectIds.Add(change.Object.SyncObject.Id);
                            }
                        }
        }
        /// <summary>
        /// Works like the pending helper but creates Untracked statuses from newChanges. Because
        /// seenRecords is shared, the order in which the helpers are called decides which status a
        /// record found in both lists receives.
        /// </summary>
        internal static void AddUntrackedStatuses(FolderPath scanPath, List<DiffRecord> newChanges, HashSet<string> seenRecords, Dictionary<string, List<CompareWorkspaceResult.ObjectStatus>> mapPathToObjectStatuses, HashSet<SyncObjectId> seenSyncObjectIds)
        {
                        foreach (var change in newChanges)
                        {
                            var recordId = GenerateRecordIdentifier(change);
                            if (seenRecords.Add(recordId))
                            {
                                var value = new CompareWorkspaceResult.ObjectStatus.Untracked(change, scanPath);
                                AddObjectStatusForPath(mapPathToObjectStatuses, value.Path, value);
                                seenSyncObjectIds.Add(change.Object.SyncObject.Id);
                            }
                        }
        }
        /// <summary>
        /// Marks moves that form cycles among move sources and destinations as Invalid. Moves from
        /// both lists are merged and deduplicated with a local ordinal set, separate from
        /// seenRecords, so a move already claimed by another helper still takes part in cycle
        /// detection.
        /// </summary>
        internal static void AddCircularMoveStatuses(FolderPath scanPath, List<DiffRecord> newChanges, List<DiffRecord> curChanges, HashSet<string> seenRecords, Dictionary<string, List<CompareWorkspaceResult.ObjectStatus>> mapPathToObjectStatuses, HashSet<SyncObjectId> seenSyncObjectIds)
        {
                        var uniqueRecords = new HashSet<string>(StringComparer.Ordinal);
                        List<DiffRecord.Move> moveRecords = curChanges.Concat(newChanges)
                            .OfType<DiffRecord.Move>()
                            .Where(move => uniqueRecords.Add(GenerateRecordIdentifier(move)))
                            .ToList();

                        var fromSet = moveRecords
                          .Select(move => move.PrevPath.Value)
                          .ToImmutableHashSet();

                        var toSet = moveRecords
                          .Select(move => move.Path.Value)
                          .ToImmutableHashSet();

                        // A cycle needs some path that is both a source and a destination; if
                        // there is none, no graph is built. For example, X->Y and Y->Z share Y, so
                        // the method goes on.
                        if (!fromSet.Intersect(toSet).Any())
                        {
                            return;
                        }

                        IEnumerable<(RelativePath from, RelativePath to)> moveEdges = moveRecords
                            .Select(move => (from: move.PrevPath, to: move.Path));

                        var allPaths = moveEdges
                            .SelectMany(pair => new[] { pair.from, pair.to })
                            .ToImmutableHashSet();

                        // Kahn's algorithm runs over a graph whose nodes are paths and whose edges
                        // run from each move's PrevPath to its Path. The dictionary keys compare
                        // case-insensitively.
                        var inDegree = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                        var outgoing = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

                        foreach (var p in allPaths)
                        {
                            inDegree[p] = 0;
                            outgoing[p] = new HashSet<string>(StringComparer.Ordinal);
                        }

                        foreach (var (from, to) in moveEdges)
                        {
                            inDegree[to]++;
                            outgoing[from].Add(to);
                        }

                        // Process nodes with in-degree 0 first, peeling away the DAG
                        var queue = new Queue<string>();

                        // Trace for X->Y, Y->Z: the in-degrees are X 0, Y 1, Z 1. X is queued,
                        // then Y and Z fall to 0 in turn, so no path is left over. For A->B, B->A
                        // both start at 1, the queue stays empty, and both are left over.
                        foreach (var path in allPaths)
                        {
                            if (inDegree[path] == 0)
                            {
                                queue.Enqueue(path);
                            }
                        }

                        while (queue.Any())
                        {
                            string current = queue.Dequeue();
                            foreach (string neighbor in outgoing[current])
                            {
                                inDegree[neighbor]--;
                                if (inDegree[neighbor] == 0)
                                {
                                    queue.Enqueue(neighbor);
                                }
                            }
                        }

                        // Any remaining node has a nonzero in-degree and is part of a cycle
                        var circularPaths = inDegree
                            .Where(kvp => kvp.Value > 0)
                            .Select(kvp => kvp.Key)
                            .ToImmutableHashSet();

                        // A move is flagged by its destination path. In the A->B, B->A case both
                        // moves become Invalid, each only once through seenRecords, and each
                        // object id is recorded.
                        foreach (var move in moveRecords.Where(move => circularPaths.Contains(move.Path.Value)))
                        {
                            var recordId = GenerateRecordIdentifier(move);
                            if (seenRecords.Add(recordId))
                            {
                                var value = new CompareWorkspaceResult.ObjectStatus.Invalid(move, scanPath, move.Object.SyncObject);
                                AddObjectStatusForPath(mapPathToObjectStatuses, value.Path, value);
                                seenSyncObjectIds.Add(move.Object.SyncObject.Id);
                            }
                        }
        }
        #region Helpers
        /// <summary>
        /// Instance helper, since it uses _hintDispatcher. The tracker is cleared only when
        /// trackedPaths is non-null and non-empty and the tracker is non-null. Rescan hints are
        /// recorded independently of that: one TrackerMispredicted hint from InternalLogic for each
        /// path.
        /// </summary>
        private void ClearTrackedPathsAndHintRescans(IEnumerable<FileSystemPath> trackedPaths, IPathsRequiringScanTracker pathsRequiringScanTracker, IEnumerable<FileSystemPath>? pathsRequiringRescan = null)
        {
            if (trackedPaths != null && trackedPaths.Any() && pathsRequiringScanTracker != null)
            {
                pathsRequiringScanTracker.ClearPaths(trackedPaths);
            }
            if (pathsRequiringRescan != null)
            {
                pathsRequiringRescan.ForEach(path =>
                {
                    _hintDispatcher.RecordHint(
                        new Melvitia.Common.Contracts.FileSystem.Virtual.WorkspaceActivityHint(
                            path,
                            WorkspaceActivityEventType.TrackerMispredicted,
                            WorkspaceActivitySource.InternalLogic,
                            false));
                });
            }
        }
        #endregion
    }
}
