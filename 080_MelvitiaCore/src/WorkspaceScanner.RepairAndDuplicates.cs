/*
 * Applies a finished workspace comparison to the local placeholders and the sync store, and finds
 * or repairs duplicate folder IDs among modified objects. RepairWorkspaceAsync checks the stored
 * local commit hash against the one the scan saw. It then applies exclusions, placeholder
 * operations, hydration requests and duplicate removal, checks the workspace scan commit hash, and
 * only then advances the local commit hash and clears scan tracking. Analytics timestamps bracket
 * the work, and any exception marks the analytics as failed before it is rethrown. The static
 * helpers turn duplicate-key ArgumentExceptions from ToDictionary into detailed messages, and
 * ScanForModifiedFolderDuplicateGuids gives temporary IDs to changed folders the database does not
 * know.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.Collections;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine;
using SyncEngine.Exceptions;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using SyncEngine.Scanning;

namespace Melvitia.Core
{
    internal partial class WorkspaceScanner : IVirtualFileSystemComparer
    {
        /// <summary>
        /// The two hash checks guard the work. The first runs before any workspace change and
        /// compares the store's local commit hash with the one captured by the scan. The second
        /// runs after the placeholder and hydration work and compares the workspace scan commit
        /// hash with RepairCommitHash. If the second check throws, the placeholder changes made
        /// above stay in place and the local commit hash is not advanced.
        /// </summary>
        public async Task RepairWorkspaceAsync(
            FolderPath scanPath,
            CompareWorkspaceResult compareWorkspaceResult,
            ISyncStoreActions syncStore,
            IPathsRequiringScanTracker pathsRequiringScanTracker,
            IPendingDeleteTracker pendingDeleteTracker)
        {
            // track the time the workspace scanner spends writing changes to the database and performing operations off the workspace object
            compareWorkspaceResult.WorkspaceScannerAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.StartDatabaseAndWorkspaceFileSystemChanges);
            try
            {
                // A failed scan returns after recording only the end timestamp. LogAnalytics is
                // not called and the store is left untouched.
                if (!compareWorkspaceResult.Success)
                {
                    compareWorkspaceResult.WorkspaceScannerAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.EndDatabaseAndWorkspaceFileSystemChanges);
                    _logger.Log(LogType.Warning, "Workspace scan reported failure for {path}", scanPath);
                    return;
                }

                // Nothing to apply: the scanned paths are still cleared from the tracker, but the
                // local commit hash is not advanced and analytics are not logged.
                if (!compareWorkspaceResult.PlaceholderOperations.Any()
                    && !compareWorkspaceResult.PathToObjectStatusList.Any()
                    && !compareWorkspaceResult.ExcludedPaths.Any()
                    && !compareWorkspaceResult.RequestedDownloads.Any()
                    && !compareWorkspaceResult.RequestedDehydrations.Any()
                    && !compareWorkspaceResult.DuplicateWorkspaceItemsToRemove.Any())
                {
                    _logger.Log(LogType.Information, "Workspace scan results contained no changes for {path}", scanPath);
                    ClearTrackedPathsAndHintRescans(compareWorkspaceResult.ScannedPaths, pathsRequiringScanTracker);
                    compareWorkspaceResult.WorkspaceScannerAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.EndDatabaseAndWorkspaceFileSystemChanges);
                    return;
                }

                using (_logger.CreatePerformanceLog(LogType.Information, null, null, "Applied workspace scan results for {path}", scanPath))
                {
                    // If the store moved on after the scan captured LocalCommitHash, the results
                    // describe a stale state, so nothing is applied.
                    var currentLocalCommitHash = syncStore.GetLocalCommitHash();
                    var scannedLocalCommitHash = new ObjectHash(compareWorkspaceResult.LocalCommitHash);
                    if (!currentLocalCommitHash.Equals(scannedLocalCommitHash))
                    {
                        var message = $"Cannot apply changes to workspace {scanPath} -- it has been modified.";
                        _logger.Log(LogType.Warning, "Cannot apply changes to workspace {path} -- it has been modified.", scanPath);
                        // Thrown inside the outer try, so the catch below records the failure in
                        // analytics before it propagates.
                        throw new WorkspaceScanDatabaseChangedException(message, null);
                    }

                    // Exclusions are awaited one at a time and finish before any placeholder
                    // operation starts.
                    foreach (var excludedPath in compareWorkspaceResult.ExcludedPaths)
                    {
                        await _workspaceGatherer.ExcludePlaceholderAsync(excludedPath).ConfigureAwait(false);
                    }

                    // A concurrent set is needed because the ForEach body below adds to it from up
                    // to four threads at once.
                    var pathsRequiringRescan = new ConcurrentSet<FileSystemPath>();

                    var parallelOptions = new ParallelOptions
                    {
                        MaxDegreeOfParallelism = 4
                    };

                    // Parallel.ForEach blocks this async method until every operation finishes. An
                    // exception from any iteration surfaces as an AggregateException and reaches
                    // the outer catch.
                    Parallel.ForEach(
                        compareWorkspaceResult.PlaceholderOperations,
                        parallelOptions, item =>
                        {
                            switch (item)
                            {
                                case CompareWorkspaceResult.PlaceholderOperation.CreateOrReplace createOrReplace:
                                    // When a placeholder cannot be created, the path and its
                                    // parent are queued for rescan. For example, "a\b\c.txt" adds
                                    // both itself and "a\b".
                                    if (!_workspaceGatherer.CreateOrReplacePlaceholder(createOrReplace.Path, createOrReplace.Id))
                                    {
                                        pathsRequiringRescan.Add(createOrReplace.Path);

                                        var parentPath = Path.GetDirectoryName(createOrReplace.Path);
                                        // GetDirectoryName gives null or empty for a root path.
                                        // The return only ends this item's lambda, so the other
                                        // operations continue and the failed path stays queued.
                                        if (string.IsNullOrEmpty(parentPath))
                                        {
                                            _logger.Log(LogType.Error, "Unable to determine parent path for '{path}'", createOrReplace.Path);
                                            return;
                                        }

                                        pathsRequiringRescan.Add(new FileSystemPath(parentPath));
                                    }

                                    break;

                                // Delete operations need no placeholder work in this method.
                                case CompareWorkspaceResult.PlaceholderOperation.Delete _:
                                    break;
                                default:
                                    // Any new operation type not listed here fails the whole
                                    // ForEach rather than being silently skipped.
                                    throw new InvalidOperationException("Unhandled placeholder operation case: " + item.GetType().FullName);
                            }
                        });

                    // Downloads and dehydrations go into the same hydration-check queue, which
                    // decides what to do with each file.
                    foreach (var item in compareWorkspaceResult.RequestedDownloads)
                    {
                        _hydrationManager.EnqueueFileForHydrationCheck(item);
                    }

                    foreach (var item in compareWorkspaceResult.RequestedDehydrations)
                    {
                        _hydrationManager.EnqueueFileForHydrationCheck(item);
                    }

                    // A failure while removing duplicates is logged and sent to analytics with the
                    // item list but is not rethrown, so the repair still goes on to commit.
                    if (compareWorkspaceResult.DuplicateWorkspaceItemsToRemove.Any())
                    {
                        Exception duplicatesCommitFailure = null;
                        try
                        {
                            _duplicateHandler.RemoveDuplicateWorkspaceItems(compareWorkspaceResult.DuplicateWorkspaceItemsToRemove);
                        }
                        catch (Exception duplicatesException)
                        {
                            _logger.Log(LogType.Error, duplicatesException, "Failed to remove duplicate workspace items.");
                            duplicatesCommitFailure = duplicatesException;
                        }

                        _workspaceScannerAnalytics.RecordWorkspaceDuplicates(
                            compareWorkspaceResult.DuplicateWorkspaceItemsToRemove,
                            duplicatesCommitFailure);
                    }

                    // Not awaited, so untracking may still be running when the commit hash is
                    // advanced below.
                    _workspaceGatherer.UntrackFilePlaceholdersFireAndForget(compareWorkspaceResult.ExcludedPaths);

                    // Only InSync statuses are marked, across all paths. The ToList call forces
                    // the query to run before ForEach.
                    compareWorkspaceResult.PathToObjectStatusList
                        .Values
                        .SelectMany(item => item.OfType<CompareWorkspaceResult.ObjectStatus.InSync>())
                        .ToList()
                        .ForEach(objectStatus => _workspaceGatherer.MarkPlaceholderInSync(objectStatus.Path));

                    var currentScanCommitHash = syncStore.GetWorkspaceScanCommitHash();
                    var expectedScanCommitHash = new ObjectHash(compareWorkspaceResult.RepairCommitHash);
                    // A blank RepairCommitHash is rejected even if the hashes compare equal, so
                    // the local commit hash is never set to a blank value.
                    if (!currentScanCommitHash.Equals(expectedScanCommitHash) || string.IsNullOrWhiteSpace(compareWorkspaceResult.RepairCommitHash))
                    {
                        var message = $"Cannot apply database changes for workspace {scanPath} -- it has been modified.";
                        _logger.Log(LogType.Warning, "Cannot apply database changes for workspace {path} -- it has been modified.", scanPath);
                        throw new WorkspaceScanDatabaseChangedException(message, null);
                    }

                    // Advancing the local commit hash here is what a later scan's first check
                    // compares against.
                    syncStore.SetLocalCommitHash(compareWorkspaceResult.RepairCommitHash);

                    UpdatePendingDeleteTracker(compareWorkspaceResult.PathToObjectStatusList, pendingDeleteTracker);

                    // Paths whose placeholder creation failed are passed along so the tracker is
                    // hinted to rescan them.
                    ClearTrackedPathsAndHintRescans(compareWorkspaceResult.ScannedPaths, pathsRequiringScanTracker, pathsRequiringRescan);

                    // A full scan is recorded only when the scan covered exactly the requested
                    // path, not a subpath.
                    if (scanPath.Equals(compareWorkspaceResult.ScannedPath))
                    {
                        _scannedProjectCache.RecordFullScanForPath(scanPath);
                    }

                    // Success is set only on this path. The early returns above leave it
                    // untouched.
                    compareWorkspaceResult.WorkspaceScannerAnalyticsData.Success = true;
                    compareWorkspaceResult.WorkspaceScannerAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.EndDatabaseAndWorkspaceFileSystemChanges);
                    _workspaceScannerAnalytics.LogAnalytics(compareWorkspaceResult.WorkspaceScannerAnalyticsData);
                }
            }
            catch (Exception e)
            {
                // Every failure, including hash mismatches and ForEach exceptions, is recorded
                // with its exception and then rethrown unchanged.
                compareWorkspaceResult.WorkspaceScannerAnalyticsData.Success = false;
                compareWorkspaceResult.WorkspaceScannerAnalyticsData.Exception = e;
                _workspaceScannerAnalytics.LogAnalytics(compareWorkspaceResult.WorkspaceScannerAnalyticsData);
                throw;
            }
        }

        /// <summary>
        /// Groups the objects by SyncObject.Id and keeps the keys seen more than once. The
        /// duplicateIds query is lazy, so modifiedObjects is enumerated again for Any, Count, the
        /// loop and each inner Where. For example, ID X at paths p1 and p2 produces "Duplicate
        /// modified objects found, 1 total:", then "ID: 'X' - Paths:", then p1 and p2 each on its
        /// own line after a tab.
        /// </summary>
        internal static string GenerateDuplicateModifiedObjectErrorMessage(IEnumerable<ModifiedObjectInfo> modifiedObjects, ILogger logger)
        {
            var duplicateIds = modifiedObjects
                .GroupBy(item => item.SyncObject.Id)
                .Where(group => group.Count() > 1)
                .Select(group => group.Key);

            // When the caught exception had another cause, a general message is still logged and
            // returned, so callers always get text.
            if (!duplicateIds.Any())
            {
                const string generalMessage = "ArgumentException caught during duplicate modified object processing, but no duplicates were found.";
                logger.Log(LogType.Error, generalMessage);
                return generalMessage;
            }

            var builder = new System.Text.StringBuilder();
            builder.AppendLine($"Duplicate modified objects found, {duplicateIds.Count()} total:");
            foreach (var id in duplicateIds)
            {
                builder.AppendLine($"ID: '{id}' - Paths:");
                var duplicates = modifiedObjects.Where(item => item.SyncObject.Id.Equals(id));
                foreach (var duplicate in duplicates)
                {
                    builder.AppendLine("\t" + duplicate.Path);
                }
            }

            var message = builder.ToString();
            logger.Log(LogType.Error, message);

            return message;
        }

        /// <summary>
        /// Works the same way as the overload above, but for tree items keyed by Id, and it lists
        /// each duplicate's Name instead of a path.
        /// </summary>
        internal static string GenerateDuplicateModifiedObjectErrorMessage(IEnumerable<SyncStoreTree.TreeItem> items, ILogger logger)
        {
            var duplicateTreeItemIds = items
                .GroupBy(item => item.Id)
                .Where(group => group.Count() > 1)
                .Select(group => group.Key);

            if (!duplicateTreeItemIds.Any())
            {
                const string generalMessage = "ArgumentException caught during duplicate modified TreeItem processing, but no duplicates were found.";
                logger.Log(LogType.Error, generalMessage);
                return generalMessage;
            }

            var builder = new System.Text.StringBuilder();
            builder.AppendLine($"Duplicate tree items found, {duplicateTreeItemIds.Count()} total:");
            foreach (var treeItemId in duplicateTreeItemIds)
            {
                builder.AppendLine($"ID: '{treeItemId}' - Names:");
                var duplicates = items.Where(item => item.Id.Equals(treeItemId));
                foreach (var duplicate in duplicates)
                {
                    builder.AppendLine("\t" + duplicate.Name);
                }
            }

            var message = builder.ToString();
            logger.Log(LogType.Error, message);

            return message;
        }

        /// <summary>
        /// Returns the same list instance when no folder needs a new ID; otherwise returns a new
        /// list. Duplicate folder IDs in either the modified objects or the stored trees throw an
        /// ArgumentException whose message lists them, with the original exception as the inner
        /// one.
        /// </summary>
        internal static List<ModifiedObjectInfo> ScanForModifiedFolderDuplicateGuids(List<ModifiedObjectInfo> modifiedObjects, WorkspaceScannerDatabaseCollections collections, ILogger logger)
        {
            var modifiedFolders = new Dictionary<SyncObjectId, ModifiedObjectInfo>();
            Dictionary<SyncObjectId, SyncStoreTree.TreeItem> existingMapping;

            try // Scan the modifiedObjects for any duplicate folder GUIDs.
            {
                // ToDictionary throws ArgumentException on a repeated key. This is what detects
                // two modified folders sharing an ID.
                modifiedFolders = modifiedObjects.Where(
                    item => item.SyncObject is SyncFolder)
                    .ToDictionary(item => item.SyncObject.Id, item => item);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException(
                    GenerateDuplicateModifiedObjectErrorMessage(
                        modifiedObjects, logger), e);
            }

            try // Scan the database items for any duplicate folder GUIDs
            {
                // Tree items are flattened across every stored tree, so a folder ID that appears
                // under two tree hashes also throws here.
                existingMapping = collections.TreeByHash.Values.SelectMany(val => val.Objects)
                    .Where(item => item.Type == TreeItemType.Tree)
                    .ToDictionary(tuple => tuple.Id, tuple => tuple);
            }
            catch (ArgumentException e)
            {
                // The same query is rebuilt so the message can name the clashing IDs.
                throw new ArgumentException(
                    GenerateDuplicateModifiedObjectErrorMessage(collections
                            .TreeByHash.Values.SelectMany(val => val.Objects).Where(
                                item => item.Type == TreeItemType.Tree), logger),
                    e);
            }

            // Maps each original folder ID to the temporary ID it was given. The second pass below
            // uses it to repoint children.
            var replacedMapping = new Dictionary<SyncObjectId, SyncObjectId>();

            var replacedFolders = new Dictionary<SyncObjectId, ModifiedObjectInfo>();

            // Find all items that are a Folder and are not in the database.
            foreach (var modObjInfo in modifiedFolders.Values)
            {
                // if we're updating the file (neither a new folder nor a deleted one)
                if (modObjInfo.PlaceholderOperation != PlaceholderOperation.CreateOrReplace
                    // And if the folder does not exist in the database
                    && !existingMapping.ContainsKey(modObjInfo.SyncObject.Id))
                {
                    // A folder that is being changed but has no entry in the database gets a
                    // temporary ID and becomes a CreateOrReplace with empty provider metadata.
                    var newGuid = Melvitia.FileSystem.Common.Contracts.FileSystemId.MakeTemporaryUniqueId();

                    var syncFolder = (SyncFolder)modObjInfo.SyncObject;

                    var replacedFolder = new SyncFolder(
                        newGuid, syncFolder.ParentId, string.Empty,
                        syncFolder.Name, syncFolder.CreatedAt, syncFolder.ModifiedAt);

                    replacedFolders[modObjInfo.SyncObject.Id] = new ModifiedObjectInfo(
                        modObjInfo.Path, replacedFolder, modObjInfo.PossibleMatch,
                        PlaceholderOperation.CreateOrReplace, modObjInfo.GatheredEntity);

                    replacedMapping[modObjInfo.SyncObject.Id] = newGuid;
                }
            }

            // Nothing was replaced, so no parent IDs need rewriting.
            if (replacedFolders.Count == 0)
            {
                return modifiedObjects;
            }

            // First pass swaps replaced folders in. Second pass rebuilds every CreateOrReplace
            // folder so a ParentId that names a replaced folder points at its temporary ID. For
            // example, if folder A becomes T, a child with ParentId A gets ParentId T.
            var updatedValues = modifiedObjects.Select(item =>
                {
                    // The lookup uses the original ID, which is how replacedFolders is keyed.
                    if (replacedFolders.TryGetValue(item.SyncObject.Id, out var newItem))
                    {
                        return newItem;
                    }

                    return item;
                })
                .Select(item =>
                {
                    // Replaced folders are now CreateOrReplace too, so they also pass through here
                    // and get their own parent rewritten if that parent was replaced.
                    switch (item.PlaceholderOperation)
                    {
                        case PlaceholderOperation.CreateOrReplace when item.SyncObject is SyncFolder:
                            SyncObjectId parentId;
                            // Files keep their ParentId, because only folders reach this case.
                            if (replacedMapping.ContainsKey(item.SyncObject.ParentId))
                            {
                                // Only CreateOrReplace items that are folders reach here, so the
                                // cast to SyncFolder is safe.
                                parentId = replacedMapping[(item.SyncObject as SyncFolder).ParentId];
                            }
                            else
                            {
                                parentId = (item.SyncObject as SyncFolder).ParentId;
                            }

                            // The folder keeps its Id, metadata, name and timestamps; only
                            // ParentId may change.
                            var updatedSyncObject = new SyncFolder(
                                item.SyncObject.Id, parentId, item.SyncObject.ProviderMetadata, (item.SyncObject as SyncFolder).Name, (item.SyncObject as SyncFolder).CreatedAt, (item.SyncObject as SyncFolder).ModifiedAt);

                            return new ModifiedObjectInfo(
                                item.Path, updatedSyncObject, item.PossibleMatch, item.PlaceholderOperation,
                                item.GatheredEntity);

                        default:
                            return item;
                    }
                });

            // ToList runs both lazy Select passes once, before the result is returned.
            return updatedValues.ToList();
        }
    }
}
