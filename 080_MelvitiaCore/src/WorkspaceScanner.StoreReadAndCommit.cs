using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Polly;
using SyncEngine;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using SyncEngine.Scanning;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Path = System.IO.Path;

namespace Melvitia.Core
{
    /// <summary>
    /// Encapsulates the logic for scanning a local workspace for changes.
    /// </summary>
    /// <remarks>
    /// In order to comprehensively understand this class, you should first understand the concepts of Melvitia's sync engine's
    /// data store. All of the information that compares the sync workspace to the sync store is contained within the sync
    /// store.
    ///
    /// <para>This class works roughly as follows.</para>
    /// <para>
    ///   - Commit the current workspace state to the sync store's database and record it as the workspace scan commit.
    /// </para>
    /// <para>
    ///   - Compute an initial diff between the local commit and the workspace scan commit. These two commits are direct
    ///     analogies to "committed changes" and "pending changes".
    /// </para>
    /// <para>
    ///   - Compute a second diff between the shared commit and the workspace scan commit. Any difference is translated into
    ///     a list of ObjectStatus objects that the VFS must apply as roaming profile values.
    /// </para>
    /// </remarks>
    internal partial class WorkspaceScanner : IVirtualFileSystemComparer
    {
        /// <summary>
        /// Reads a tree from the sync store and populates a WorkspaceScannerDatabaseCollections instance with the
        /// tree's contents, recursively. Automatically resolves duplicates determined by path.
        /// </summary>
        /// <param name="treeHash">The tree hash to start from. May not match scanPath, which is what subsetPathComponents is for.</param>
        /// <param name="storeReader">The store reader to use to read the store tree.</param>
        /// <param name="scanPath">The absolute path to the directory from which the scan started. Supposed to be everything before treeHash.</param>
        /// <param name="subsetPathComponents">Additional path components, relative to scanPath, to navigate in the store tree before starting a recursive read.</param>
        /// <param name="lookupSharedTreeId">
        /// Callback to look up the SyncObjectId of an object from the shared commit's tree, by path.
        /// Used during duplicate resolution to look up the shared tree ID without assuming
        /// the relative depth between the scan root and the shared tree. May not match the
        /// shared tree's root hash (which corresponds to scanPath), so tree IDs must also be
        /// looked up explicitly starting from the shared root hash.
        /// </param>
        /// <param name="logger">The logger instance that is being used by the workspace scan.</param>
        /// <returns>The resulting set of collections.</returns>
        private WorkspaceScannerDatabaseCollections ReadTrees(string treeHash, ISyncStoreReader storeReader, FolderPath scanPath, IEnumerable<string> subsetPathComponents,
            Func<string, SyncObjectId?> lookupSharedTreeId, ILogger logger, Action CheckIfCancelled)
        {
            var collections = new WorkspaceScannerDatabaseCollections { LookupSharedTreeId = lookupSharedTreeId };

            void Recurse(SyncStoreTree parentTree, string parentTreeHash, string parentPath)
            {
                // Both maps are keyed per tree, so a tree met twice under the same hash or ID
                // simply overwrites the earlier entry instead of throwing.
                collections.TreeByHash[parentTreeHash] = parentTree;
                collections.TreeById[parentTree.Id] = parentTree;
                // Files are recorded before subfolders are visited, so every file of a folder is
                // in the collections before recursion goes deeper.
                foreach (var treeItem in parentTree.Objects.Where(x => x.Type == TreeItemType.File))
                {
                    var fullPath = Path.Combine(scanPath.Value, parentPath, treeItem.Name);
                    var file = storeReader.ReadObject<SyncStoreFile>(new ObjectHash(treeItem.Hash));

                    // Duplicate resolution runs before the strict adds below. The HashToPath and
                    // IdToPath adds throw on a repeated key, while Ids only logs one.
                    _duplicateHandler.AddToDbCollectionsWithDuplicateResolution(collections, fullPath, file, treeItem);
                    collections.HashToPath.AddOrThrowMoreDetailsOnDuplicate(treeItem.Hash, fullPath, nameof(collections.HashToPath), logger);
                    collections.IdToPath.AddOrThrowMoreDetailsOnDuplicate(treeItem.Id, fullPath, nameof(collections.IdToPath), logger);
                    collections.Ids.AddAndLogMoreDetailsOnDuplicate(treeItem.Id, nameof(collections.Ids), logger);
                    collections.FileByHash[treeItem.Hash] = file;
                    collections.FileById[file.Id] = file;
                }

                // Cancellation is checked once per folder, between its files and its subfolders,
                // not per item.
                CheckIfCancelled();
                foreach (var treeItem in parentTree.Objects.Where(x => x.Type == TreeItemType.Tree))
                {
                    var fullPath = Path.Combine(scanPath.Value, parentPath, treeItem.Name);
                    var subtree = storeReader.ReadObject<SyncStoreTree>(new ObjectHash(treeItem.Hash));

                    _duplicateHandler.AddToDbCollectionsWithDuplicateResolution(collections, fullPath, subtree, treeItem);
                    collections.HashToPath.AddOrThrowMoreDetailsOnDuplicate(treeItem.Hash, fullPath, nameof(collections.HashToPath), logger);
                    collections.IdToPath.AddOrThrowMoreDetailsOnDuplicate(treeItem.Id, fullPath, nameof(collections.IdToPath), logger);
                    collections.Ids.AddAndLogMoreDetailsOnDuplicate(treeItem.Id, nameof(collections.Ids), logger);
                    Recurse(subtree, treeItem.Hash, Path.Combine(parentPath, fullPath));
                }
            }

            var tree = storeReader.ReadObject<SyncStoreTree>(new ObjectHash(treeHash));

            // Before we start, set the tree hash on the collections object to the parameter, and get its ID as well
            collections.TreeHash = treeHash;
            collections.TreeId = tree.Id;

            CheckIfCancelled();
            // Navigate subset path
            foreach (var component in subsetPathComponents)
            {
                // Folder names match case-insensitively, so a workspace component "Docs" finds a
                // stored folder "docs". Only folders are considered, so a file with the same name
                // never ends the walk early.
                var treeItem = tree.Objects.FirstOrDefault(x => x.Type == TreeItemType.Tree && x.Name.Equals(component, StringComparison.OrdinalIgnoreCase));
                if (treeItem == null)
                {
                    logger.Log(LogType.Warning, "Missing \"{component}\" while reading \"{path}\" from the database, reverting to full scan", component, string.Join("/", subsetPathComponents));
                    // A null result tells the caller the subset path is absent from the stored
                    // tree; the warning says the scan reverts to a full scan. No collections are
                    // built in that case.
                    return null;
                }

                // TreeHash and TreeId follow each step of the walk. Once the loop ends they name
                // the deepest subset folder, not the root hash passed in, and the recursive read
                // starts from there.
                collections.TreeHash = treeItem.Hash;
                collections.TreeId = treeItem.Id;
                tree = storeReader.ReadObject<SyncStoreTree>(new ObjectHash(treeItem.Hash));
                // The scan path is extended in step with the tree walk, so the full paths built
                // during recursion stay absolute for the subset root.
                scanPath = new FolderPath(Path.Combine(scanPath.Value, component));
            }

            CheckIfCancelled();
            var rootTree = storeReader.ReadObject<SyncStoreTree>(new ObjectHash(collections.TreeHash));
            Recurse(rootTree, collections.TreeHash, string.Empty);
            return collections;
        }

        /// <summary>
        /// Walks the sync store's tree to find the SyncObjectId at the given path.
        /// Used during duplicate resolution to look up a tree's ID in the shared tree
        /// rather than assuming a fixed depth from the branch root hash.
        /// </summary>
        /// <param name="rootTreeHash">
        /// The hash of the shared store tree to walk. This must correspond to the
        /// scanRootPath (i.e. the root tree hash, not a subset tree hash).
        /// </param>
        /// <param name="fullPath">The full absolute path to look up.</param>
        /// <param name="scanRootPath">The scan root path to strip from fullPath to get the relative path.</param>
        /// <param name="storeReader">The store reader to use.</param>
        /// <param name="logger">The logger instance.</param>
        /// <returns>The SyncObjectId at the given path, or null if not found.</returns>
        private static SyncObjectId? FindObjectIdAtPath(string rootTreeHash, string fullPath, FolderPath scanRootPath,
            ISyncStoreReader storeReader, ILogger logger)
        {
            try
            {
                var relativePath = fullPath;
                // The prefix is stripped only when fullPath begins with the scan root, ignoring
                // case. Otherwise the whole path is split as it stands. For example, root "C:\W"
                // and path "C:\W\a\b.txt" give the components "a" and "b.txt".
                if (fullPath.StartsWith(scanRootPath.Value, StringComparison.OrdinalIgnoreCase))
                {
                    relativePath = fullPath.Substring(scanRootPath.Value.Length);
                }

                var components = relativePath.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                // An empty component list means fullPath is the scan root itself.
                if (components.Length == 0)
                {
                    return null; // The root itself doesn't have an ID in the shared tree
                }

                // Walk down the shared tree to find the tree that contains the target
                var tree = storeReader.ReadObject<SyncStoreTree>(new ObjectHash(rootTreeHash));
                // Only the parent components are walked as folders. The last component is matched
                // below against files and folders alike.
                for (var i = 0; i < components.Length - 1; i++)
                {
                    var treeItem = tree.Objects.FirstOrDefault(x => x.Type == TreeItemType.Tree && x.Name.Equals(components[i], StringComparison.OrdinalIgnoreCase));
                    if (treeItem == null)
                    {
                        return null;
                    }

                    tree = storeReader.ReadObject<SyncStoreTree>(new ObjectHash(treeItem.Hash));
                }

                // The last component should be the object we're looking for
                var targetName = components[components.Length - 1];
                // The first name match wins, ignoring case. If no entry matches, the result is
                // null, the same as when a folder is missing along the way.
                return tree.Objects.FirstOrDefault(x => x.Name.Equals(targetName, StringComparison.OrdinalIgnoreCase))?.Id;
            }
            catch (Exception ex) when (!ExceptionUtils.IsKnownProgrammingException(ex))
            {
                // This is an opportunistic lookup used during duplicate resolution of the database trees. If it fails (e.g.
                // because the shared tree is corrupt or unreadable), we fall back to other heuristics
                // for selecting which duplicate to keep.
                logger.Log(LogType.Error, ex, "Failed to look up object ID in shared tree at path {path} during database duplicate resolution. The shared tree (root hash {rootTreeHash}) may be corrupted. Falling back to secondary heuristics for duplicate selection.", fullPath, rootTreeHash);
                // Returning null here keeps a failed lookup from stopping the scan. Exceptions
                // that ExceptionUtils classes as known programming errors are not caught and still
                // propagate.
                return null;
            }
        }

        /// <summary>
        /// Adds an ObjectStatus to the mapPathToObjectStatuses dictionary, creating the list if it doesn't already exist.
        /// </summary>
        private static void AddObjectStatusForPath(Dictionary<string, List<CompareWorkspaceResult.ObjectStatus>> mapPathToObjectStatuses, string path, CompareWorkspaceResult.ObjectStatus objectStatus)
        {
            // The list is created on the first status for a path, so later statuses for the same
            // path are appended rather than replacing it. The path comparison follows the comparer
            // of the dictionary passed in.
            if (!mapPathToObjectStatuses.TryGetValue(path, out var statusList))
            {
                statusList = new List<CompareWorkspaceResult.ObjectStatus>();
                mapPathToObjectStatuses[path] = statusList;
            }

            statusList.Add(objectStatus);
        }

        /// <summary>
        /// Commits a database collection to the actual sync store database and converts its in-memory components to return
        /// data.
        /// </summary>
        /// <param name="rootPath">Path that the workspace scan started from.</param>
        /// <param name="targetScanPath">Path where the scan was actually performed from (may differ from <paramref name="rootPath"/>).</param>
        /// <param name="success">Indicates whether the scan operation succeeded.</param>
        /// <param name="syncStore">The sync store, for computing diffs and storing commits.</param>
        /// <param name="localCommitHash">LocalCommit hash.</param>
        /// <param name="sharedCommitHash">SharedCommit Hash.</param>
        /// <param name="modifiedObjects">Modified objects.</param>
        /// <param name="maybeDeletedItems">Maybe deleted items, filters out modifiedObjects and requestedDownloads.</param>
        /// <param name="encounteredObjectIds">IDs of all objects that the scan encountered.</param>
        /// <param name="scannedPaths">Paths that the scan pass encountered.</param>
        /// <param name="requestedDownloads">Files that the Scanner discovers are required to be downloaded.</param>
        /// <param name="requestedDehydrations">Files that the Scanner discovers are required to be dehydrated.</param>
        /// <param name="excludedPaths">The files and directories that were excluded from the scan.</param>
        /// <param name="duplicateWorkspacePathsToRemove">The list of duplicate paths to remove from the workspace.</param>
        /// <param name="duplicateDatabaseObjectsToRemove">Duplicate database objects found at the same path that should be cleaned up.</param>
        /// <param name="pendingDeleteTracker">Tracker for objects with pending-delete hints from active requesters.</param>
        /// <param name="workspaceScannerAnalyticsData">Analytical data collected from this workspace scan.</param>
        /// <returns>Workspace scanner results.</returns>
        private CompareWorkspaceResult CommitScantoDbAndConvertToReturnCurrency(
            FolderPath rootPath,
            FileSystemPath targetScanPath,
            bool success,
            ISyncStoreActions syncStore,
            string localCommitHash,
            string sharedCommitHash,
            List<ModifiedObjectInfo> modifiedObjects,
            Dictionary<string, SyncStoreTree.TreeItem> maybeDeletedItems,
            HashSet<SyncObjectId> encounteredObjectIds,
            IReadOnlyCollection<FileSystemPath> scannedPaths,
            List<FilePath> requestedDownloads,
            List<FilePath> requestedDehydrations,
            List<FilePath> excludedPaths,
            List<DuplicateToRemove> duplicateWorkspacePathsToRemove,
            Dictionary<FileSystemPath, HashSet<SyncStoreTree.TreeItem>> duplicateDatabaseObjectsToRemove,
            IPendingDeleteTracker pendingDeleteTracker,
            IWorkspaceScannerAnalyticsData workspaceScannerAnalyticsData,
            Action CheckIfCancelled)
        {
            // Only included modified objects go into the new tree. Excluded ones become
            // placeholder operations below and are never committed.
            var keptModifiedObjects = modifiedObjects.Where(x => x.Include);

            // Building the dictionary throws if two included files share a path. The same holds
            // for folders on the next line, and for repeated IDs among the deleted items further
            // down.
            var updatedFiles = keptModifiedObjects.Where(x => x.SyncObject is SyncFile).ToDictionaryOrThrowMoreDetailsOnDuplicate(x => (FilePath)x.Path, x => (SyncFile)x.SyncObject, "updatedFiles");
            var updatedFolders = keptModifiedObjects.Where(x => x.SyncObject is SyncFolder).ToDictionaryOrThrowMoreDetailsOnDuplicate(x => (FolderPath)x.Path, x => (SyncFolder)x.SyncObject, "updatedFolders");
            var deletedFiles = maybeDeletedItems.Where(x => x.Value.Type == TreeItemType.File);
            var deletedFolders = maybeDeletedItems.Where(x => x.Value.Type == TreeItemType.Tree);
            var mapDeletedFileIdToPath = deletedFiles.ToDictionaryOrThrowMoreDetailsOnDuplicate(x => x.Value.Id, x => (FilePath)x.Key, "mapDeletedFileIdToPath");
            var mapDeletedFolderIdToPath = deletedFolders.ToDictionaryOrThrowMoreDetailsOnDuplicate(x => x.Value.Id, x => (FolderPath)x.Key, "mapDeletedFolderIdToPath");
            // Placeholder operations are built from the unfiltered list, so exactly the objects
            // left out of the tree above end up here.
            var placeholderOperations = modifiedObjects.Where(x => !x.Include).Select(x => x.ToPlaceholderOperation()).ToList();

            CheckIfCancelled();

            // Empty duplicate sets are skipped, and hashes are de-duplicated, so each duplicate
            // object hash is requested for deletion once even when it appears under several paths.
            var objectHashesToDelete = duplicateDatabaseObjectsToRemove.Values.Where(x => x.Any()).SelectMany(x => x).Select(x => x.Hash).Distinct().ToList();
            var req = new SyncEngine.SyncOperations.CreateUpdatedTreeRequest(updatedFiles.Values, updatedFolders.Values, mapDeletedFileIdToPath.Keys, mapDeletedFolderIdToPath.Keys, new ObjectHash(localCommitHash)) { ObjectHashesToDelete = objectHashesToDelete };

            // A key with an empty set still counts as a detection here, so it triggers the warning
            // and the analytics record even if no hash is deleted.
            if (duplicateDatabaseObjectsToRemove.Any())
            {
                var allDuplicatePaths = string.Join(", ", duplicateDatabaseObjectsToRemove.Values.Where(x => x.Any()).SelectMany(x => x).Select(x => x.Name));
                _logger.Log(LogType.Warning, "Detected multiple database objects with the same path in the local workspace. Removing them: {paths}", allDuplicatePaths);
                _workspaceScannerAnalytics.RecordDatabaseDuplicates(duplicateDatabaseObjectsToRemove);
            }

            // The updated tree is built on top of the local commit hash. The commit that follows
            // names localCommitHash as its parent.
            var resp = _syncOperations.CreateUpdatedTree(req, syncStore);
            // The message uses the short date in the current culture, so its text depends on the
            // machine's locale and clock.
            var commit = new SyncStoreCommit("Workspace scan results " + DateTime.Now.ToString("d", CultureInfo.CurrentCulture), localCommitHash, resp.TreeHash.Value);
            var workspaceCommitHash = syncStore.WriteObject(commit);
            // The scan commit must be stored before the diffs below, because both diffs read it by
            // hash from the same store.
            syncStore.SetWorkspaceScanCommitHash(workspaceCommitHash);

            CheckIfCancelled();
            // Diff the workspace scan results against the provided local commit (normally the WorkspaceRoot commit) to find local changes, deletions, and moves
            var diffLocalCommit = _syncOperations.DiffCommit(localCommitHash, workspaceCommitHash, syncStore);
            // Diff the workspace scan results against the SharedCommit commit to find the ObjectStatus values
            var diffSharedCommit = _syncOperations.DiffCommit(sharedCommitHash, workspaceCommitHash, syncStore);

            // Only paths that are new relative to the local commit are passed to the status passes
            // that follow.
            var newPaths = diffLocalCommit.Where(x => x is DiffRecord.Create).ToList();

            // handledPaths compares paths ordinally, while the status map ignores case. Paths
            // differing only in case are tracked separately here but share one status list.
            var handledPaths = new HashSet<string>(StringComparer.Ordinal);
            var mapPathToObjectStatuses = new Dictionary<string, List<CompareWorkspaceResult.ObjectStatus>>(StringComparer.OrdinalIgnoreCase);

            // All objects from the database descend from the shared tree at the time the database was cached,
            // so any ID reused in a new location is a duplicate. Comparing IDs at the same path identifies
            // these duplicates; paths without a matching shared commit ID are new objects.
            var seenSyncObjectIds = new HashSet<SyncObjectId>();

            // These three passes share handledPaths and seenSyncObjectIds, so their order matters.
            // A path or ID claimed by an earlier pass affects what the later passes do with it.
            AddCircularMoveStatuses(rootPath, newPaths, diffSharedCommit, handledPaths, mapPathToObjectStatuses, seenSyncObjectIds);
            AddUntrackedStatuses(rootPath, newPaths, handledPaths, mapPathToObjectStatuses, seenSyncObjectIds);
            AddPendingStatuses(rootPath, diffSharedCommit, handledPaths, mapPathToObjectStatuses, seenSyncObjectIds);
            CheckIfCancelled();

            // Add ObjectStatus entries for modified objects that had no SharedCommit ID at their path.
            // These are genuinely new objects that don't exist in SharedCommit yet, so they need to be
            // approved for upload so the roaming profile is updated immediately.
            foreach (var info in modifiedObjects.Where(x => x.Include).Where(x => !Melvitia.FileSystem.Common.Contracts.FileSystemId.IsTemporaryUniqueId(x.SyncObject.Id)))
            {
                // A Delete placeholder operation maps to Invalid; every other operation maps to
                // InSync.
                var objectStatus = info.PlaceholderOperation == PlaceholderOperation.Delete
                    ? (CompareWorkspaceResult.ObjectStatus)new CompareWorkspaceResult.ObjectStatus.Invalid(new FileSystemPath(info.Path), info.SyncObject)
                    : new CompareWorkspaceResult.ObjectStatus.InSync(new FileSystemPath(info.Path), info.SyncObject);

                // The status is appended, so a path already given a status by the passes above can
                // hold more than one.
                AddObjectStatusForPath(mapPathToObjectStatuses, info.Path, objectStatus);
            }

            return new CompareWorkspaceResult(success,
                   targetScanPath,
                   localCommitHash,
                   sharedCommitHash,
                   workspaceCommitHash,
                   placeholderOperations,
                   mapPathToObjectStatuses,
                   new List<FileSystemPath>(scannedPaths),
                   requestedDownloads,
                   requestedDehydrations,
                   excludedPaths,
                   duplicateWorkspacePathsToRemove,
                   workspaceScannerAnalyticsData);
        }
    }
}
