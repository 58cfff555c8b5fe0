using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Autodesk.Common.IO;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Utilities.IO;
using Melvitia.Core.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using SyncEngine;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using SyncEngine.Scanning;

namespace Melvitia.Core;

internal partial class WorkspaceScanner : IVirtualFileSystemComparer
{
    #region Helpers

    /// <summary>
    /// Recursively matches gathered workspace entities against the stored tree items of one folder
    /// level, filling the scanner's shared collections. Returns false only when a nested call
    /// returns false; an invalidated or cancelled scan throws instead.
    /// </summary>
    private bool VisitFilesAndFolders(
        string path,
        ICollection<IWorkspaceGatheredEntity> gatheredEntities,
        SyncStoreTree parentTree,
        SyncObjectId parentTreeId)
    {
        // Flattens every duplicate set into one lookup, so stored items already picked for removal
        // are left out of name matching at every level.
        var allDuplicateTreeItems = new HashSet<SyncStoreTree.TreeItem>();
        foreach (var duplicateSetToRemove in collections.DuplicatesToRemove.Values)
        {
            foreach (var duplicate in duplicateSetToRemove)
            {
                allDuplicateTreeItems.Add(duplicate);
            }
        }

        // A null parent tree means the folder has no stored counterpart, so every gathered entity
        // is treated as unmatched and nothing at this level can become a possible deletion.
        var unfilterTreeObjectList = parentTree?.Objects ?? Enumerable.Empty<SyncStoreTree.TreeItem>();
        var nonDuplicateTreeObjectList = unfilterTreeObjectList.Where(CheckFunc);
        // Names that occur more than once, ignoring case, are counted over the unfiltered list, so
        // a name stays ambiguous even when all but one of its items are duplicates.
        var namesWithMultipleItems = new HashSet<string>(
            unfilterTreeObjectList.GroupBy(static x => x.Name, StringComparer.OrdinalIgnoreCase)
                                  .Where(static g => g.Count() > 1)
                                  .Select(x => x.Key),
            StringComparer.OrdinalIgnoreCase);

        // Ambiguous names are dropped, so Single() sees exactly one item per group. For example,
        // stored "a.txt" and "A.TXT" are both excluded, and a gathered "a.txt" then finds no tree
        // object.
        var treeObjectsByName = nonDuplicateTreeObjectList.GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                                                          .Where(g => !namesWithMultipleItems.Contains(g.Key))
                                                          .ToDictionary(g => g.Key, g => g.Single(), StringComparer.OrdinalIgnoreCase);

        // Every entry left in treeObjectsByName after this loop is reported as possibly deleted,
        // so each branch that matches a stored item must remove its name.
        foreach (var entity in gatheredEntities)
        {
            // Checked for each entity, so a watched change or a cancellation stops the scan before
            // any more results are recorded.
            ThrowIfInvalidatedOrCancelled();
            TryGetTreeObject(entity.Name, out var treeObject);

            if (entity is IWorkspaceGatheredFolder folder)
            {
                // A stored item of the other kind under the same name is not a match. Its name
                // stays in the dictionary and may be reported as possibly deleted.
                if (treeObject != null && treeObject.Type != TreeItemType.Tree)
                {
                    treeObject = null;
                }

                var folderPath = folder.FullPath;
                // The hash may be missing. In that case folderPathHash stays null and the in-sync
                // branch below is skipped.
                _ = collections.PathToHash.TryGetValue(folderPath, out var folderPathHash);
                folderCount++;

                SyncStoreTree folderStoreTree;
                SyncObjectId objectId;

                // An in-sync folder reuses the stored tree at its path hash, so its children are
                // compared against that tree.
                if (folder.IsInSync && treeObject != null && folderPathHash != null)
                {
                    // Records the id as seen. A repeated id is logged with extra details rather
                    // than thrown.
                    HashSetExtensions.AddAndLogMoreDetailsOnDuplicate(encounteredObjectIds, treeObject.Id, nameof(encounteredObjectIds), _logger);
                    folderStoreTree = collections.TreeByHash[folderPathHash];
                    _ = treeObjectsByName.Remove(folder.Name);
                    objectId = treeObject.Id;
                }
                else if (folder.HasNoStates)
                {
                    // A folder with no states is new locally. It gets a temporary id and no stored
                    // tree, so its children all come out as new as well.
                    var newId = FileSystemId.MakeTemporaryId();
                    folderStoreTree = null;
                    objectId = newId.UniqueId;

                    // check for pending operations and replace the temp folder with the actual folder
                    var pendingDeleteObject = pendingDeleteTracker.TryGetPendingDelete(folderPath);

                    // When a delete is still pending at this path, the entry reuses the deleted
                    // object's id, parent and metadata, so it replaces the deleted object instead
                    // of creating a separate one.
                    ModifiedObjectInfo modifiedObjectInfo = pendingDeleteObject == null
                                                    ? new ModifiedObjectInfo(
                                                          folderPath,
                                                          new SyncFolder(
                                                              newId.UniqueId,
                                                              parentTreeId,
                                                              newId.MetaData,
                                                              folder.Name,
                                                              folder.CreateTime,
                                                              folder.LastWriteTime),
                                                          treeObject,
                                                          PlaceholderOperation.CreateOrReplace,
                                                          folder)
                                                    : new ModifiedObjectInfo(
                                                        folderPath,
                                                        new SyncFolder(
                                                            pendingDeleteObject.Id,
                                                            pendingDeleteObject.ParentId,
                                                            pendingDeleteObject.ProviderMetadata,
                                                            folder.Name,
                                                            folder.CreateTime,
                                                            folder.LastWriteTime),
                                                        treeObject,
                                                        PlaceholderOperation.CreateOrReplace,
                                                        folder);

                    modifiedObjects.Add(modifiedObjectInfo);
                }
                else
                {
                    // The folder carries a cloud id but is not in sync. The id is used to detect
                    // the same object gathered at more than one path.
                    var id = folder.GetCloudUniqueId(_workspaceGatherer);
                    var cloudMetaData = folder.GetCloudMetaData(_workspaceGatherer);
                    if (workspaceIdsToEntities.TryGetValue(id, out var prevEntity))
                    {
                        // Whichever entity is judged less valid is taken out of the collections.
                        // If it is the current one, its subtree is not visited.
                        var result = _duplicateHandler.CompareWorkspaceEntities(prevEntity, entity, ExistsAsTreeInCollections);
                        if (result == DuplicatedEntityResult.FirstIsMoreValid)
                        {
                            RemoveDuplicateFromDataStructures(id,
                                                              prevEntity,
                                                              entity,
                                                              workspaceIdsToEntities,
                                                              modifiedObjects,
                                                              allModifiedEntityPaths,
                                                              metadataOnlyFiles,
                                                              duplicateWorkspacePathsToRemove);
                            continue;
                        }
                        else
                        {
                            RemoveDuplicateFromDataStructures(id, entity, prevEntity, workspaceIdsToEntities, modifiedObjects, allModifiedEntityPaths, metadataOnlyFiles, duplicateWorkspacePathsToRemove);
                        }
                    }

                    workspaceIdsToEntities[id] = entity;
                    // The tree object's id is preferred over the entity's own id when choosing the
                    // stored tree to recurse into.
                    objectId = treeObject?.Id ?? id;
                    _ = collections.TreeById.TryGetValue(objectId, out folderStoreTree);
                    var providerMetaData = folderStoreTree?.ProviderMetadata ?? cloudMetaData;

                    modifiedObjects.Add(
                        new ModifiedObjectInfo(
                            folderPath,
                            new SyncFolder(
                                id,
                                parentTreeId,
                                providerMetaData,
                                folder.Name,
                                folder.CreateTime,
                                folder.LastWriteTime),
                            treeObject,
                            PlaceholderOperation.Keep,
                            folder));

                    // If this folder entry was queried from the server it is the correct one.
                    // Therefore, we can remove it from our list.
                    if (treeObject != null && treeObject.Id == id)
                    {
                        _ = treeObjectsByName.Remove(folder.Name);
                    }
                }

                // Recursion continues for every folder branch. The stored tree may be null, and
                // objectId is the parent id given to the children.
                var result1 = VisitFilesAndFolders(folderPath, folder.Children, folderStoreTree, objectId);
                if (!result1)
                {
                    return false;
                }
            }
            else if (entity is IWorkspaceGatheredFile file)
            {
                // Same type guard as for folders: a stored folder never matches a file of the same
                // name.
                if (treeObject != null && treeObject.Type != TreeItemType.File)
                {
                    treeObject = null;
                }

                fileCount++;
                var filePath = file.FullPath;
                // Download and dehydration requests are recorded before any state checks, so they
                // are kept even when the file is skipped further down.
                if (file.RequestedDownload)
                {
                    requestedDownloads.Add(filePath);
                }

                if (file.RequestedDehydration)
                {
                    requestedDehydrations.Add(filePath);
                }

                if (file.IsInSync && treeObject is not null)
                {
                    HashSetExtensions.AddAndLogMoreDetailsOnDuplicate(encounteredObjectIds, treeObject.Id, nameof(encounteredObjectIds), _logger);
                    _ = treeObjectsByName.Remove(file.Name);
                }
                else if (file.HasNoStates)
                {
                    // An excluded file with no states is only recorded as excluded. No modified
                    // entry is created for it.
                    if (file.GetIsExcluded(_workspaceGatherer))
                    {
                        excludedPaths.Add(filePath);
                    }
                    else
                    {
                        // check for pending operations and replace the temp file with the actual file
                        var pendingDeleteObject = pendingDeleteTracker.TryGetPendingDelete(filePath);
                        ModifiedObjectInfo modifiedObjectInfo;
                        // Same pending-delete reuse as for folders. The content-size argument is 0
                        // in every SyncFile built here.
                        if (pendingDeleteObject != null)
                        {
                            modifiedObjectInfo = new ModifiedObjectInfo(
                                filePath,
                                new SyncFile(
                                    pendingDeleteObject.Id,
                                    pendingDeleteObject.ParentId,
                                    pendingDeleteObject.ProviderMetadata,
                                    file.Name,
                                    file.FileSize,
                                    0,
                                    file.CreateTime,
                                    file.LastWriteTime),
                                treeObject,
                                PlaceholderOperation.CreateOrReplace,
                                file);
                        }
                        else
                        {
                            var newId = FileSystemId.MakeTemporaryId();
                            modifiedObjectInfo = new ModifiedObjectInfo(
                                filePath,
                                new SyncFile(
                                    newId.UniqueId,
                                    parentTreeId,
                                    newId.MetaData,
                                    file.Name,
                                    file.FileSize,
                                    0,
                                    file.CreateTime,
                                    file.LastWriteTime),
                                treeObject,
                                PlaceholderOperation.CreateOrReplace,
                                file);
                        }

                        modifiedObjects.Add(modifiedObjectInfo);
                    }
                }
                else
                {
                    var id = file.GetCloudUniqueId(_workspaceGatherer);
                    if (workspaceIdsToEntities.TryGetValue(id, out var prevEntity))
                    {
                        var result = _duplicateHandler.CompareWorkspaceEntities(prevEntity, entity, ExistsAsFileInCollections);
                        if (result == DuplicatedEntityResult.FirstIsMoreValid)
                        {
                            RemoveDuplicateFromDataStructures(
                                id,
                                prevEntity,
                                entity,
                                workspaceIdsToEntities,
                                modifiedObjects,
                                allModifiedEntityPaths,
                                metadataOnlyFiles,
                                duplicateWorkspacePathsToRemove);
                            continue;
                        }
                        else
                        {
                            RemoveDuplicateFromDataStructures(id, entity, prevEntity, workspaceIdsToEntities, modifiedObjects, allModifiedEntityPaths, metadataOnlyFiles, duplicateWorkspacePathsToRemove);
                        }
                    }

                    workspaceIdsToEntities[id] = entity;
                    var isExcluded = file.GetIsExcluded(_workspaceGatherer);
                    if (isExcluded)
                    {
                        // When the placeholder's excluded state is already set, nothing further is
                        // recorded. The name is not removed either, so a matching stored item may
                        // still be reported as possibly deleted.
                        var isSatisfied = file.TryGetPlaceholderExcluded(_workspaceGatherer);
                        if (isSatisfied == true)
                        {
                            continue;
                        }

                        // An excluded file whose id is known keeps being processed unless its name
                        // differs from the stored path's name. Excluded files with unknown ids are
                        // dropped.
                        if (collections.Ids.Contains(id))
                        {
                            if (collections.IdToPath.TryGetValue(id, out var existingPath))
                            {
                                var fileName = Path.GetFileName(filePath);
                                var existingFileName = Path.GetFileName(existingPath);
                                if (!string.Equals(fileName, existingFileName, StringComparison.OrdinalIgnoreCase))
                                {
                                    // We had a file which was renamed to an invalid name
                                    excludedPaths.Add(filePath);
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            excludedPaths.Add(filePath);
                            continue;
                        }
                    }

                    var metaData = file.GetCloudMetaData(_workspaceGatherer);
                    var syncFile = new SyncFile(
                        id,
                        parentTreeId,
                        metaData,
                        file.Name,
                        file.FileSize,
                        0,
                        file.CreateTime,
                        file.LastWriteTime);

                    if (file.GetIsModified(_workspaceGatherer))
                    {
                        // The name is removed only when the ids match, so a stored item with a
                        // different id under this name can still be reported as possibly deleted.
                        if (treeObject != null && treeObject.Id == id)
                        {
                            // this can happen if we encounter multiple revisions of the id in the workspace,
                            // The currently found revision is the one that is known to the server, so we do not want to remove it
                            // but we never found any content to fill it.
                            _ = treeObjectsByName.Remove(file.Name);
                        }

                        modifiedObjects.Add(new ModifiedObjectInfo(filePath, syncFile, treeObject, PlaceholderOperation.Keep, file));
                    }
                    else if (file.IsHydrated && treeObject == null && !FileSystemId.IsTemporaryUniqueId(id) && !collections.Ids.Contains(id))
                    {
                        // This is a special case when the repository represents multiple revisions,
                        // we need to get a new id for this file
                        var newId = FileSystemId.MakeTemporaryId();
                        modifiedObjects.Add(
                            new ModifiedObjectInfo(
                                filePath,
                                new SyncFile(
                                    newId.UniqueId,
                                    parentTreeId,
                                    newId.MetaData,
                                    file.Name,
                                    file.FileSize,
                                    0,
                                    file.CreateTime,
                                    file.LastWriteTime),
                                null,
                                PlaceholderOperation.CreateOrReplace,
                                file));
                    }
                    else if (!file.IsHydrated || collections.PathToId.Values.Contains(id))
                    {
                        metadataOnlyFiles.AddOrThrowMoreDetailsOnDuplicate(
                            syncFile.Id,
                            new ModifiedObjectInfo(filePath, syncFile, treeObject, PlaceholderOperation.Keep, file),
                            nameof(metadataOnlyFiles),
                            _logger);
                    }
                    else if (treeObject != null)
                    {
                        _ = treeObjectsByName.Remove(file.Name);
                        syncFile = string.IsNullOrWhiteSpace(metaData) ? syncFile : new SyncFile(treeObject.Id, parentTreeId, metaData, file.Name, file.FileSize, 0, file.CreateTime, file.LastWriteTime);
                        modifiedObjects.Add(new ModifiedObjectInfo(filePath, syncFile, treeObject, PlaceholderOperation.Keep, file));
                    }
                }
            }
        }

        // Stored items whose names were never claimed at this level are only possible deletions,
        // keyed by the combined path. The add throws on a duplicate path.
        foreach (var kvp in treeObjectsByName)
        {
            maybeDeletedItems.AddOrThrowMoreDetailsOnDuplicate(Path.Combine(path, kvp.Key), kvp.Value, nameof(maybeDeletedItems), _logger);
        }

        return true;

        // Lookup ignores case, because the dictionary was built with OrdinalIgnoreCase.
        void TryGetTreeObject(string name, out SyncStoreTree.TreeItem treeObject)
        {
            _ = treeObjectsByName.TryGetValue(name, out treeObject);
        }

        // Linear scan using Equals on each duplicate, not a hash lookup on the set.
        bool CheckFunc(SyncStoreTree.TreeItem treeItem)
        {
            return !allDuplicateTreeItems.Any(t => t.Equals(treeItem));
        }

        // Tells the duplicate handler whether a path maps, through its hash, to a stored tree.
        bool ExistsAsTreeInCollections(FileSystemPath path)
        {
            var hasHash = collections.PathToHash.TryGetValue(path, out var hash);
            if (!hasHash)
            {
                return false;
            }

            _ = collections.TreeByHash.TryGetValue(hash, out var tree);
            return tree != null;
        }

        // Tells the duplicate handler whether a path maps, through its hash, to a stored file.
        bool ExistsAsFileInCollections(FileSystemPath path)
        {
            var hasHash = collections.PathToHash.TryGetValue(path, out var hash);
            if (!hasHash)
            {
                return false;
            }

            _ = collections.FileByHash.TryGetValue(hash, out var storeFile);
            return storeFile != null;
        }

        // A recorded watcher change takes precedence over cancellation. The changed path is stored
        // in the analytics data before throwing.
        void ThrowIfInvalidatedOrCancelled()
        {
            var wrapper = fsWatcherWrapper;
            if (wrapper.FileSystemWatcherChangedEvent is not { } args)
            {
                innerCancellationToken.ThrowIfCancellationRequested();

                return;
            }

            workspaceScanAnalyticsData.ActivityInterruptPath = args.FullPath;

            var invalidatedException = new WorkspaceScanInvalidatedException(
                $"Workspace invalidated due to file modification: `{args.FullPath}`, Change Type: {args.ChangeType}",
                null,
                new FileSystemPath(args.FullPath));

            throw invalidatedException;
        }
    }

    private SyncObjectId? TryGetSharedParentFolderId(string path, ISyncStoreReader storeReader, SyncStoreCommit sharedCommit)
    {
        return FindObjectIdAtPath(sharedCommit.Tree, path, rootScanPath, storeReader, _logger);
    }

    #endregion

    /// <summary>
    /// Keep leaves the existing placeholder as it is. CreateOrReplace is used for new entries,
    /// including ones that reuse a pending delete.
    /// </summary>
    internal enum PlaceholderOperation
    {
        Keep,
        CreateOrReplace,
        Delete,
    }
}
