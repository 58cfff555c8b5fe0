/*
 * Resolves duplicates that a workspace scan turns up at two levels: sync-store records that claim
 * the same path, and gathered entities on disk that collide. For records,
 * AddToDbCollectionsWithDuplicateResolution gathers candidates from the path, id and hash maps in
 * the passed collections, ranks them with ChooseBestDuplicate, writes the winner back and records
 * the losers per path. For entities, CompareWorkspaceEntities walks a decision tree (database
 * presence, placeholder priority, write time, size, existence on disk) and logs which side it
 * kept. RemoveDuplicateWorkspaceItems then deletes or archives each loser, merging folder contents
 * first and reusing CompareWorkspaceEntities for conflicting children. The class holds only its
 * injected services; all scan state lives in the collections and entities passed in.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model.Store;
using SyncEngine.Scanning;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core;

/// <summary>
/// WorkspaceScannerDuplicateHandler class is responsible for managing duplicate entries in the workspace.
/// Also provides methods for comparing workspace entities and remove duplicate workspace items.
/// </summary>
internal sealed class WorkspaceScannerDuplicateHandler : IWorkspaceScannerDuplicateHandler
{
    private readonly IFileSystem _fileSystem;
    /// <summary>
    /// Used only to let a gathered file report whether it is modified, when ranking placeholders.
    /// </summary>
    private readonly IWorkspaceGatherer _workspaceGatherer;
    /// <summary>
    /// Losing files are handed to the archiver instead of being deleted; directories are deleted
    /// outright.
    /// </summary>
    private readonly IWorkspaceScannerDuplicateArchiver _duplicateArchiver;
    private readonly ILogger _logger;

    /// <summary>
    /// Being a record, two instances with the same object, hash and id compare equal, which is what
    /// the loser filter in the method below relies on.
    /// </summary>
    internal record ObjectWithHash(ISyncStoreObject SyncObject, string Hash, SyncObjectId Id);

    /// <summary>
    /// Records the incoming item for path in dbCollections, or, when path is already mapped by id
    /// or by hash, builds a candidate list of the incoming item plus the existing records of the
    /// same tree/file kind, keeps the best one in PathToId/PathToHash and adds the rest to
    /// DuplicatesToRemoveByPath for later removal.
    /// </summary>
    public void AddToDbCollectionsWithDuplicateResolution(
        IWorkspaceScannerDatabaseCollections dbCollections,
        string path,
        ISyncStoreObject syncStoreObject,
        SyncStoreTree.TreeItem treeItem)
    {
        FileSystemPath fileSystemPath = path.ToFileSystemPath();
        // Both maps are checked because either may have an entry for the path alone.
        var hasDupId = dbCollections.PathToId.TryGetValue(path, out var dupId);
        var hasDupHash = dbCollections.PathToHash.TryGetValue(path, out var dupHash);

        // First item seen at this path: it is simply recorded and nothing is marked for removal.
        if (!hasDupId && !hasDupHash)
        {
            // No duplicates
            dbCollections.PathToId[path] = treeItem.Id;
            dbCollections.PathToHash[path] = treeItem.Hash;
        }
        else
        {
            // Found duplicates, add incoming path, pick winner, track losers

            // Populate candidates list with provided item
            var candidatesWithHash = new List<ObjectWithHash>
            {
                new ObjectWithHash(syncStoreObject, treeItem.Hash, treeItem.Id)
            };

            // Add a candidate from existing database
            if (hasDupId)
            {
                // Should only be one match in one collection
                if (treeItem.Type == TreeItemType.Tree
                    && dbCollections.TreeById.TryGetValue(dupId!, out var dupIdTree))
                {
                    // TreeByHash is keyed by hash, so the hash of the tree found by id is
                    // recovered by a linear scan over its values; with no match the default pair
                    // yields a null key and the candidate is skipped.
                    var dupIdTreeHash = dbCollections.TreeByHash.FirstOrDefault(kvp => kvp.Value == dupIdTree).Key;
                    if (!string.IsNullOrEmpty(dupIdTreeHash))
                    {
                        // If the id lookup fails or the kinds differ (for example an incoming tree
                        // whose id maps to a file), no candidate is added here.
                        candidatesWithHash.Add(new ObjectWithHash(dupIdTree, dupIdTreeHash, dupIdTree.Id));
                    }
                }
                else if (TreeItemType.File == treeItem.Type
                         && dbCollections.FileById.TryGetValue(dupId!, out var dupIdFile))
                {
                    // Same reverse scan as for trees, over the file map.
                    var dupIdFileHash = dbCollections.FileByHash.FirstOrDefault(kvp => kvp.Value == dupIdFile).Key;
                    if (!string.IsNullOrEmpty(dupIdFileHash))
                    {
                        candidatesWithHash.Add(new ObjectWithHash(dupIdFile, dupIdFileHash, dupIdFile.Id));
                    }
                }
            }
            // The same stored record can also be reached through its hash, so it may appear twice
            // in the list; equal records are both excluded from removal if it wins.
            if (hasDupHash && dupHash != null)
            {
                // Should only be one match in one collection
                if (treeItem.Type == TreeItemType.Tree
                    && dbCollections.TreeByHash.TryGetValue(dupHash, out var dupHashTree))
                {
                    candidatesWithHash.Add(new ObjectWithHash(dupHashTree, dupHash, dupHashTree.Id));
                }
                else if (treeItem.Type == TreeItemType.File
                         && dbCollections.FileByHash.TryGetValue(dupHash, out var dupHashFile))
                {
                    candidatesWithHash.Add(new ObjectWithHash(dupHashFile, dupHash, dupHashFile.Id));
                }
            }

            // The delegate is optional; when it is not set the shared id is null and the first
            // ranking key favours no candidate.
            SyncObjectId? sharedTreeId = dbCollections.LookupSharedTreeId?.Invoke(path);
            // The list always holds at least the incoming item, so a winner is always found here.
            ObjectWithHash? bestDuplicate = ChooseBestDuplicate(candidatesWithHash, sharedTreeId);

            // Setup duplicates to remove container for incoming path
            if (!dbCollections.DuplicatesToRemoveByPath.TryGetValue(fileSystemPath, out var duplicatesToRemove))
            {
                // The per-path set is created on first use and shared by later calls for the same
                // path, so losers from repeated collisions accumulate; it is keyed by
                // FileSystemPath while the other maps use the raw string.
                duplicatesToRemove = new HashSet<SyncStoreTree.TreeItem>();
                dbCollections.DuplicatesToRemoveByPath[fileSystemPath] = duplicatesToRemove;
            }

            // Track duplicates to remove
            foreach (var dup in candidatesWithHash.Where(dup => dup != bestDuplicate))
            {
                // Losers are turned into tree items named after the incoming path, so they can be
                // removed from that location.
                var removeTreeItem = GetTreeItemFromObjectWithHash(dup, path);
                duplicatesToRemove.Add(removeTreeItem);
            }

            // Update winner in collections
            if (bestDuplicate is not null)
            {
                // The winner replaces whatever id and hash the path held, even if the incoming
                // item lost.
                dbCollections.PathToId[path] = bestDuplicate.Id;
                dbCollections.PathToHash[path] = bestDuplicate.Hash;
            }
        }
    }

    /// <summary>
    /// Builds a tree item for a candidate whose name is the last segment of path, for example
    /// "docs/a.txt" gives "a.txt", and whose type follows the runtime type of the store object.
    /// </summary>
    private static SyncStoreTree.TreeItem GetTreeItemFromObjectWithHash(ObjectWithHash candidate, string path)
    {
        // Any store object that is neither a file nor a tree throws here rather than producing a
        // typeless item.
        var treeItemType = candidate.SyncObject switch
        {
            SyncStoreFile => TreeItemType.File,
            SyncStoreTree => TreeItemType.Tree,
            _ => throw new ArgumentException("Unknown sync store object type", nameof(candidate))
        };
        return new SyncStoreTree.TreeItem(
            System.IO.Path.GetFileName(path),
            candidate.Id,
            treeItemType,
            candidate.Hash
        );
    }

    /// <summary>
    /// Selects the best duplicate candidate from a set of candidates with hashes.
    /// </summary>
    /// <param name="candidatesWithHash">List of candidates with hashes to consider.</param>
    /// <param name="sharedTreeId">Tree ID from other sync roots with this path. Preferred as sync root folder IDs.</param>
    /// <returns>The selected duplicate from the provided list of candidates.</returns>
    internal static ObjectWithHash? ChooseBestDuplicate(List<ObjectWithHash> candidatesWithHash, SyncObjectId? sharedTreeId = null)
    {
        // A single candidate is returned without evaluating any sort key.
        if (candidatesWithHash.Count == 1)
        {
            return candidatesWithHash[0];
        }

        // Keys in order: the shared tree id first, then non-temporary ids, then higher file
        // version (trees count as 0), then later ModifiedAt, then later CreatedAt. Example: two
        // files with plain ids and versions 3 and 5 give version 5, whatever their dates. OrderBy
        // is stable, so a full tie keeps list order and the incoming item, placed first by the
        // caller, wins.
        return candidatesWithHash
            .OrderBy(candidate => candidate.Id == sharedTreeId ? 0 : 1)
            .ThenBy(candidate => FileSystemId.IsTemporaryUniqueId(candidate.Id) ? 1 : 0)
            .ThenByDescending(candidate => candidate.SyncObject switch
            {
                SyncStoreFile file => file.Version,
                _ => 0
            })
            .ThenByDescending(candidate => candidate.SyncObject switch
            {
                SyncStoreFile file => file.ModifiedAt,
                SyncStoreTree tree => tree.ModifiedAt,
                _ => DateTimeOffset.MinValue
            })
            .ThenByDescending(candidate => candidate.SyncObject switch
            {
                SyncStoreFile file => file.CreatedAt,
                SyncStoreTree tree => tree.CreatedAt,
                _ => DateTimeOffset.MinValue
            })
            .First();
    }

    /// <summary>
    /// Every dependency is required; each one is checked for null before it is stored.
    /// </summary>
    public WorkspaceScannerDuplicateHandler(
        IFileSystem fileSystem,
        IWorkspaceGatherer workspaceGatherer,
        IWorkspaceScannerDuplicateArchiver duplicateArchiver,
        ILogger logger)
    {
        Check.IsNotNull(fileSystem, nameof(fileSystem));
        Check.IsNotNull(workspaceGatherer, nameof(workspaceGatherer));
        Check.IsNotNull(duplicateArchiver, nameof(duplicateArchiver));
        Check.IsNotNull(logger, nameof(logger));

        _fileSystem = fileSystem;
        _workspaceGatherer = workspaceGatherer;
        _duplicateArchiver = duplicateArchiver;
        // The logger is wrapped in a context logger labelled with this class name, so its entries
        // can be told apart.
        _logger = logger.CreateContextLogger(new[] { nameof(WorkspaceScannerDuplicateHandler) }, null);
    }

    /// <summary>
    /// Placeholder states ranked by numeric value; CompareWorkspaceEntities keeps the entity with
    /// the higher value, so a file modified on disk outranks every other state and a plain
    /// non-placeholder item ranks lowest.
    /// </summary>
    private enum PrioritizedPlaceholderInfo
    {
        NotAPlaceholder = 0,
        CloudOnlyPlaceholder = 1,
        SyncedPlaceholder = 2,
        UnsyncedPlaceholder = 3,
        ModifiedOnDiskPlaceholder = 4
    }

    /// <summary>
    /// Decides which of two gathered entities at colliding paths to keep, returning at the first
    /// rule that separates them and logging the reason. The existing entity wins a full tie.
    /// </summary>
    public WorkspaceEntityComparisonResult CompareWorkspaceEntities(
        IWorkspaceGatheredEntity existingEntity,
        IWorkspaceGatheredEntity incomingEntity,
        Func<FileSystemPath, bool>? checkIfPathExistsInDatabase)
    {
        var existingPath = existingEntity.FileSystemPath;
        var incomingPath = incomingEntity.FileSystemPath;

        // Apply decision tree to determine which one to keep

        // If one of the items is in the local database, keep that one
        if (checkIfPathExistsInDatabase is not null)
        {
            var existingExists = checkIfPathExistsInDatabase(existingPath);
            var incomingExists = checkIfPathExistsInDatabase(incomingPath);
            if (incomingExists && !existingExists)
            {
                LogDecision(
                    choseExisting: false,
                    reason: "Item is in the local database");
                return WorkspaceEntityComparisonResult.PreferIncoming;
            }

            if (existingExists && !incomingExists)
            {
                LogDecision(
                    choseExisting: true,
                    reason: "Item is in the local database");
                return WorkspaceEntityComparisonResult.PreferExisting;
            }
        }

        // Keep the item with the higher placeholder priority
        var existingPlaceholderInfo = GetPrioritizedPlaceholderInfo(existingEntity);
        var incomingPlaceholderInfo = GetPrioritizedPlaceholderInfo(incomingEntity);
        if (incomingPlaceholderInfo > existingPlaceholderInfo)
        {
            LogDecision(
                choseExisting: false,
                reason: $"{incomingPlaceholderInfo} placeholder chosen over {existingPlaceholderInfo} placeholder");
            return WorkspaceEntityComparisonResult.PreferIncoming;
        }

        if (existingPlaceholderInfo > incomingPlaceholderInfo)
        {
            LogDecision(
                choseExisting: true,
                reason: $"{existingPlaceholderInfo} placeholder chosen over {incomingPlaceholderInfo} placeholder");
            return WorkspaceEntityComparisonResult.PreferExisting;
        }

        // If one item is more recently modified or larger, keep it
        // If the file information cannot be read, fall back to which item exists on disk
        var existingPathExtended = existingPath.GetExtendedPath();
        var incomingPathExtended = incomingPath.GetExtendedPath();
        try
        {
            // Only file-not-found and directory-not-found failures are caught below; any other
            // exception from these calls reaches the caller.
            var existingInfo = _fileSystem.CreateFileInfo(existingPathExtended);
            var incomingInfo = _fileSystem.CreateFileInfo(incomingPathExtended);
            // Write time is compared before size, so a newer but smaller item still wins.
            if (incomingInfo.LastWriteTimeUtc > existingInfo.LastWriteTimeUtc)
            {
                LogDecision(
                    choseExisting: false,
                    reason: "Item is more recently modified");
                return WorkspaceEntityComparisonResult.PreferIncoming;
            }

            if (existingInfo.LastWriteTimeUtc > incomingInfo.LastWriteTimeUtc)
            {
                LogDecision(
                    choseExisting: true,
                    reason: "Item is more recently modified");
                return WorkspaceEntityComparisonResult.PreferExisting;
            }

            if (incomingInfo.Length > existingInfo.Length)
            {
                LogDecision(
                    choseExisting: false,
                    reason: "Item has a larger file size");
                return WorkspaceEntityComparisonResult.PreferIncoming;
            }

            if (existingInfo.Length > incomingInfo.Length)
            {
                LogDecision(
                    choseExisting: true,
                    reason: "Item has a larger file size");
                return WorkspaceEntityComparisonResult.PreferExisting;
            }
        }
        catch (Exception ex) when (ex is FileNotFoundException or DirectoryNotFoundException)
        {
            _logger.Log(LogType.Warning, "File operation failed during comparison, checking file existence: {exceptionMessage}", ex.Message);

            // Prefer the item that still exists on disk
            var existingExistsOnDisk = _fileSystem.FileExists(existingPathExtended);
            var incomingExistsOnDisk = _fileSystem.FileExists(incomingPathExtended);
            if (!existingExistsOnDisk && incomingExistsOnDisk)
            {
                LogDecision(
                    choseExisting: false,
                    reason: "Existing path does not exist",
                    logAsWarning: true);
                return WorkspaceEntityComparisonResult.PreferIncoming;
            }

            if (!incomingExistsOnDisk && existingExistsOnDisk)
            {
                LogDecision(
                    choseExisting: true,
                    reason: "Incoming path does not exist",
                    logAsWarning: true);
                return WorkspaceEntityComparisonResult.PreferExisting;
            }

            // When both paths exist or both are missing, no choice is made and the original
            // failure is attached as the inner exception.
            throw new InvalidOperationException(
                $"Both the files {incomingPath} and {existingPath} are not available or inaccessible",
                ex);
        }

        // Reached when timestamps and sizes are equal; the existing entity is kept and a warning
        // is logged.
        LogDecision(choseExisting: true, reason: "No heuristic was applicable, chose arbitrarily", logAsWarning: true);
        return WorkspaceEntityComparisonResult.PreferExisting;

        // Local function capturing both paths, so each rule above only needs to give the winner
        // and a reason.
        void LogDecision(
            bool choseExisting,
            string reason,
            bool logAsWarning = false)
        {
            var logType = logAsWarning ? LogType.Warning : LogType.Info;

            if (choseExisting)
            {
                _logger.Log(logType, "Duplicate handler chose existing path {existingPath} over incoming path {incomingPath}: {reason}",
                    existingPath, incomingPath, reason);
                return;
            }

            _logger.Log(logType, "Duplicate handler chose incoming path {incomingPath} over existing path {existingPath}: {reason}",
                incomingPath, existingPath, reason);
        }
    }

    /// <summary>
    /// Classifies an entity by its placeholder state. The checks run in a fixed order, so an entity
    /// that is not hydrated is cloud-only even if it is also in sync.
    /// </summary>
    private PrioritizedPlaceholderInfo GetPrioritizedPlaceholderInfo(IWorkspaceGatheredEntity entity)
    {
        if (entity.HasNoStates)
        {
            return PrioritizedPlaceholderInfo.NotAPlaceholder;
        }

        if (!entity.IsHydrated)
        {
            return PrioritizedPlaceholderInfo.CloudOnlyPlaceholder;
        }

        if (entity.IsInSync)
        {
            return PrioritizedPlaceholderInfo.SyncedPlaceholder;
        }

        // Only files can reach the modified state; an out-of-sync folder is always classed as
        // unsynced.
        if (entity is IWorkspaceGatheredFile file && file.GetIsModified(_workspaceGatherer))
        {
            return PrioritizedPlaceholderInfo.ModifiedOnDiskPlaceholder;
        }

        return PrioritizedPlaceholderInfo.UnsyncedPlaceholder;
    }

    /// <summary>
    /// Removes each loser from disk. A loser that is a directory has its contents merged into the
    /// kept entity and is then deleted recursively; anything else is passed to the archiver.
    /// </summary>
    public void RemoveDuplicateWorkspaceItems(IEnumerable<DuplicateToRemove> duplicateWorkspaceItemsToRemove)
    {
        foreach (var duplicateWorkspaceItemToRemove in duplicateWorkspaceItemsToRemove)
        {
            var entityToKeep = duplicateWorkspaceItemToRemove.EntityToKeep;
            var entityToRemove = duplicateWorkspaceItemToRemove.EntityToRemove;

            _logger.Log(LogType.Info, "Deleting duplicate item on disk {path}", entityToRemove.FileSystemPath);

            var entityToRemovePathExtended = entityToRemove.FileSystemPath.GetExtendedPath();
            // Only the loser's path is checked on disk; the kind of the kept entity is checked
            // next.
            if (_fileSystem.DirectoryExists(entityToRemovePathExtended))
            {
                // If this is the same type of entity, then merge contents rather than fail due to non-empty matches
                if (entityToKeep is IWorkspaceGatheredFolder keepFolder
                    && entityToRemove is IWorkspaceGatheredFolder removeFolder)
                {
                    // Merge removeFolder's children into keepFolder, winning on conflicts
                    MergeFolderContentsRecursively(keepFolder, removeFolder);
                }
                else
                {
                    // A directory loser paired with a non-folder to keep is rejected instead of
                    // being deleted.
                    throw new ArgumentException(
                        $"Detected duplicate items with the same ID, but one is a folder and the other" +
                        $" is a file. With how duplicates are identified in WorkspaceScanner, this" +
                        $" should not happen. Keep: {entityToKeep.FileSystemPath}" +
                        $" Remove: {entityToRemove.FileSystemPath}");
                }

                // Deletion runs after the merge, so only children that were neither moved out nor
                // already removed are lost with the folder.
                _fileSystem.DirectoryDelete(entityToRemovePathExtended, true);
            }
            else
            {
                // Every loser that is not a directory on disk goes to the archiver, including a
                // path that no longer exists.
                _duplicateArchiver.ArchiveEntity(entityToRemove);
            }
        }
    }

    /// <summary>
    /// Moves removeFolder's children into keepFolder. Children found only in removeFolder are moved
    /// across, name pairs that are both folders are merged recursively, and other name pairs are
    /// settled by CompareWorkspaceEntities, with the keep child as existing and the remove child as
    /// incoming.
    /// </summary>
    private void MergeFolderContentsRecursively(
        IWorkspaceGatheredFolder keepFolder,
        IWorkspaceGatheredFolder removeFolder)
    {
        // Build a lookup of children in keepFolder by name for fast matching
        var keepChildren = keepFolder.Children.ToDictionary(
            e => e.Name.ToString(),
            StringComparer.OrdinalIgnoreCase);

        // Move only items from removeFolder not in keepFolder; winner decides for matches
        foreach (var removeChild in removeFolder.Children)
        {
            if (keepChildren.TryGetValue(removeChild.Name.ToString(), out var keepChild))
            {
                if (keepChild is IWorkspaceGatheredFolder subKeepFolder
                    && removeChild is IWorkspaceGatheredFolder subRemoveFolder)
                {
                    // Nested folders are merged, not replaced, and the emptied sub-folder is left
                    // for the recursive delete of the top-level loser.
                    MergeFolderContentsRecursively(subKeepFolder, subRemoveFolder);
                }
                else
                {
                    // Not both folders, decide winner
                    var entityComparison = CompareWorkspaceEntities(
                        keepChild,
                        removeChild,
                        checkIfPathExistsInDatabase: null);
                    // PreferIncoming means the child from the folder being removed wins and must
                    // replace the keep child at its path.
                    var pickRemoved = entityComparison is WorkspaceEntityComparisonResult.PreferIncoming;
                    if (pickRemoved)
                    {
                        var keepChildFSPathExt = keepChild.FileSystemPath.ToString().GetExtendedPath();
                        var removeChildFSPathExt = removeChild.FileSystemPath.ToString().GetExtendedPath();
                        // A winning child replaces a keep-side directory by deleting that
                        // directory and moving the winner, whether folder or file, to its path.
                        if (_fileSystem.DirectoryExists(keepChildFSPathExt))
                        {
                            _fileSystem.DirectoryDelete(keepChildFSPathExt, true);

                            if (_fileSystem.DirectoryExists(removeChildFSPathExt))
                            {
                                _fileSystem.DirectoryMove(removeChildFSPathExt, keepChildFSPathExt);
                            }
                            else if (_fileSystem.FileExists(removeChildFSPathExt))
                            {
                                _fileSystem.FileMove(removeChildFSPathExt, keepChildFSPathExt);
                            }
                        }
                        else if (_fileSystem.FileExists(keepChildFSPathExt))
                        {
                            // The losing file is archived before the move so that the target path
                            // is free for the move.
                            _duplicateArchiver.ArchiveEntity(keepChild);

                            if (_fileSystem.FileExists(removeChildFSPathExt))
                            {
                                _fileSystem.FileMove(removeChildFSPathExt, keepChildFSPathExt);
                            }
                            else if (_fileSystem.DirectoryExists(removeChildFSPathExt))
                            {
                                _fileSystem.DirectoryMove(removeChildFSPathExt, keepChildFSPathExt);
                            }
                        }
                    }
                    else
                    {
                        // The losing child from the removed folder is deleted if it is a directory
                        // or archived if it is a file; the keep child stays untouched.
                        var removeChildFSPathExt = removeChild.FileSystemPath.ToString().GetExtendedPath();
                        if (_fileSystem.DirectoryExists(removeChildFSPathExt))
                        {
                            _fileSystem.DirectoryDelete(removeChildFSPathExt, true);
                        }
                        else if (_fileSystem.FileExists(removeChildFSPathExt))
                        {
                            // Archive the losing file
                            _duplicateArchiver.ArchiveEntity(removeChild);
                        }
                    }
                }
            }
            else
            {
                // Not present in keepFolder; move the item over
                var targetPathToMove = Path.Combine(
                    keepFolder.FileSystemPath.ToString(),
                    removeChild.Name.ToString()).GetExtendedPath();
                // The target is keepFolder's path joined with the child's own name, so the moved
                // item keeps its name.
                var sourcePathToMove = removeChild.FileSystemPath.ToString().GetExtendedPath();

                // If the source exists neither as a directory nor as a file, nothing is moved.
                if (_fileSystem.DirectoryExists(sourcePathToMove))
                {
                    _fileSystem.DirectoryMove(sourcePathToMove, targetPathToMove);
                }
                else if (_fileSystem.FileExists(sourcePathToMove))
                {
                    _fileSystem.FileMove(sourcePathToMove, targetPathToMove);
                }
            }
        }
    }
}
