using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Core.Contracts;
using Melvitia.Core.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Melvitia.VirtualFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using SyncEngine;
using SyncEngine.Exceptions;
using SyncEngine.Model.Store;
using SyncEngine.Scanning;
using SyncEngine.Utilities;
using ObjectType = Melvitia.FileSystem.Common.Contracts.ObjectType;
using Melvitia.Core.Utils;

namespace Melvitia.Core
{
    internal partial class WorkspaceScanner : IVirtualFileSystemComparer
    {
        private CompareWorkspaceResult CompareWorkspaceInternal(ScanSource scanSource, FolderPath rootScanPath, ISyncStore syncStore, IPathsRequiringScanTracker? pathsRequiringScanTracker, IPendingDeleteTracker pendingDeleteTracker, CancellationToken? cancellationToken)
        {
            var workspaceScanAnalyticsData = _workspaceScannerAnalytics.CreateAnalyticsData();
            workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.Start);

            try
            {
#pragma warning disable AC0035 // Make performance log call conditional
                using (var perfLog = _logger.CreatePerformanceLog(LogType.Information, null, null, "Checking workspace {rootScanPath} for changes...", rootScanPath))
#pragma warning restore AC0035 // Make performance log call conditional
                {

                    var fileCount = 0L;
                    var folderCount = 0L;


                    
                    // A fresh source is created even with no caller token, so the watcher wrapper
                    // always has a source it can cancel. This lets a filesystem event invalidate
                    // the scan.
                    using var linkedCancellationTokenSource = cancellationToken != null ? CancellationTokenSource.CreateLinkedTokenSource(cancellationToken.Value) : new CancellationTokenSource();
                    var innerCancellationToken = linkedCancellationTokenSource.Token;


                    // Give FSW a chance to start monitoring before beginning the scan.
                    WorkspaceScanner.FileSystemWatcherExWrapper? fsWatcherWrapper;
                    try
                    {
                        // The watcher is started before gathering so changes made while the scan
                        // runs are observed. A failure here aborts the scan, because a result
                        // without monitoring could miss concurrent edits.
                        fsWatcherWrapper = new FileSystemWatcherExWrapper(_fileSystemWatcherFactory, _fileSystem, rootScanPath, linkedCancellationTokenSource, _scanningPathIgnoreFilter, _logger);
                    }
                    catch (Exception ex)
                    {
                        _logger.Log(LogType.Critical, null, null, ex, "Failed to initialize FileSystemWatcherEx for path {rootScanPath}", rootScanPath.Value);
                        throw new WorkspaceScanInvalidatedException("Failed to initialize FileSystemWatcherEx", ex, rootScanPath);
                    }

                    // Only changed paths under the project root count as hints. The length check
                    // rules out a shorter path that happens to match the start of the root. Paths
                    // matched by the ignore filter are dropped so they cannot widen or steer the
                    // partial scan.
                    var hintPaths = pathsRequiringScanTracker?.AllChangedPaths
                        .Where(path => path.Value.Length >= rootScanPath.Value.Length 
                                       && path.Value.StartsWith(rootScanPath.Value, StringComparison.OrdinalIgnoreCase)
                                       && !(_scanningPathIgnoreFilter as ImmutableScanningPathIgnoreFilter)!.HasMatch(path)).ToImmutableList();
                    workspaceScanAnalyticsData.HintPathCount = hintPaths?.Count;

                    FolderPath targetScanPath;
                    // A partial scan is allowed only when there are hints and this root has
                    // already had a full scan. Without an earlier full scan, the database cannot
                    // yet describe the folders outside the narrowed target.
                    if (hintPaths != null && hintPaths.Count > 0 && _scannedProjectCache.HadFullScanForPath(rootScanPath))
                    {
                        // The hints are narrowed to their deepest shared ancestor. If that
                        // ancestor is a file, or no longer exists as a directory, its parent
                        // folder becomes the target, so the gatherer always receives a folder.
                        var deepestPath = DeepestCommonPath.FindDeepestCommonPath(hintPaths);
                        targetScanPath = _fileSystem.DirectoryExists(deepestPath.GetExtendedPath())
                            ? new FolderPath(deepestPath)
                            : new FolderPath(Path.GetDirectoryName(deepestPath)!);
                        workspaceScanAnalyticsData.ScanType = IWorkspaceScannerAnalyticsData.WorkspaceScanType.Partial;
                    }
                    else
                    {
                        targetScanPath = rootScanPath;
                        workspaceScanAnalyticsData.ScanType = IWorkspaceScannerAnalyticsData.WorkspaceScanType.Full;
                    }

                    // A scan-now request is recorded under its own scan type whether the actual
                    // scan was partial or full.
                    if (scanSource == ScanSource.ScanNowCommand)
                    {
                        workspaceScanAnalyticsData.ScanType = IWorkspaceScannerAnalyticsData.WorkspaceScanType.ScanNowCommand;
                    }

                    workspaceScanAnalyticsData.TargetScanPath = targetScanPath;
                    workspaceScanAnalyticsData.ProjectRootPath = rootScanPath;
                    workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.PreScan);

                    // Ensure our filesystem is contained within our workspace path.
                    if (targetScanPath.Value.Length < rootScanPath.Value.Length || !targetScanPath.Value.StartsWith(rootScanPath.Value, StringComparison.OrdinalIgnoreCase))
                    {

                        _logger.Log(LogType.Exception, "Target scan path {targetScanPath} is not within root scan path {rootScanPath}. Falling back to full scan.", targetScanPath.Value, rootScanPath.Value);
                        workspaceScanAnalyticsData.DiagnosticMessage = $"Target scan path was not within root scan path. TargetScanPath={targetScanPath.Value}, RootScanPath={rootScanPath.Value}";

                        // try the full scan path, just in case that still has enough info to save us.
                        targetScanPath = rootScanPath;
                        workspaceScanAnalyticsData.ScanType = IWorkspaceScannerAnalyticsData.WorkspaceScanType.Full;
                    }

                    // These are the folder names between the root and the target. For a root of
                    // C:\P and a target of C:\P\a\b, this gives ["a", "b"]. A full scan, where
                    // target equals root, gives an empty array.
                    var pathsToIgnore = targetScanPath.Value.Substring(rootScanPath.Value.Length).Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

                    IObjectHash localCommitHash;
                    IObjectHash sharedCommitHash;
                    SyncStoreCommit? sharedCommit;
                    CollectionsFromDb collections;
                    // The read lock is held only while the commits and trees are loaded, not
                    // during the filesystem walk, so other store users are not blocked by a long
                    // scan.
                    using (var storeReader = syncStore.LockStoreForRead("CompareWorkspaceInternal"))
                    {
                        workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.StoreLock);

                        localCommitHash = storeReader.GetLocalCommitHash();
                        var localCommit = storeReader.ReadObject<SyncStoreCommit>(localCommitHash);
                        sharedCommitHash = storeReader.GetSharedCommitHash();
                        sharedCommit = storeReader.ReadObject<SyncStoreCommit>(sharedCommitHash);


                        // A null result from reading the trees is treated as an inconsistent
                        // database rather than as an empty tree, so a damaged tree never makes
                        // every workspace file look new.
                        collections = ReadTrees(localCommit.Tree, storeReader, rootScanPath, pathsToIgnore, CreateDefaultIdDeserializor, _logger, ThrowExceptionIfCancelled)
                            ?? throw new WorkspaceScanDatabaseInconsistentException("The database tree was inconsistent", null);
                    }

                    workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.StoreUnlock);

                    if (localCommitHash is null || sharedCommitHash is null)
                    {
                        throw new InvalidOperationException();
                    }

                    var encounteredObjectIds = new HashSet<SyncObjectId>();
                    List<ModifiedObjectInfo> modifiedObjects = new List<ModifiedObjectInfo>();
                    var workspaceIdsToEntities = new Dictionary<SyncObjectId, IWorkspaceGatheredEntity>();
                    var maybeDeletedItems = new Dictionary<string, SyncStoreTree.TreeItem>(StringComparer.Ordinal);
                    var metadataOnlyFiles = new Dictionary<SyncObjectId, ModifiedObjectInfo>();
                    var requestedDownloads = new List<FilePath>();
                    var requestedDehydrations = new List<FilePath>();
                    var excludedPaths = new List<FilePath>();
                    var duplicateWorkspacePathsToRemove = new List<DuplicateToRemove>();


                    // Begin iterating over the filesystem now. Scan handles all the heavy lifting and issue-handling.
                    ThrowExceptionIfCancelled();
                    ICollection<IWorkspaceGatheredEntity> results;
                    using (var perfLog2 = _logger.CreatePerformanceLog(LogType.Information, null, null, "Gathering files and folders from {targetScanPath}", targetScanPath))
                    {
                        try
                        {
                            results = _workspaceGatherer.ScanAndGatherEntities(targetScanPath, innerCancellationToken);
                        }
                        catch (OperationCanceledException)
                        {
                            ThrowExceptionIfCancelled(); //This should actually always lead to an underlying call of ThrowExceptionIfCancelled.
                            throw new InvalidOperationException("BUG: CheckIfCancelled should have thrown due to inner or outer cancel."); //but just in case...
                        }
                        perfLog2.AddCustomProperties((KeyValuePair<string, string>[])
                        [
                            new KeyValuePair<string, string>("Files", results.Count(p => p.ObjectType == ObjectType.File).ToString(CultureInfo.InvariantCulture)),
                            new KeyValuePair<string, string>("Folders", results.Count(p => p.ObjectType == ObjectType.Folder).ToString(CultureInfo.InvariantCulture))
                        ]);
                    }

                    workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.PostGather);

                    // we have to do this again now, because the 'results' call may throw or the perflog marker destruct could throw.
                    ThrowExceptionIfCancelled();

                    // The parent is the tree entry for the loaded root tree hash. When it is
                    // absent, the empty id is used as the parent.
                    var parentFolderIdAndPath = collections.TreeByHash.TryGetValue(collections.TreeHash, out var parentFolderAsTree) ? parentFolderAsTree : null;
                    var parentObjectId = parentFolderIdAndPath?.Id ?? SyncObjectId.Empty;
                    var allModifiedEntityPaths = new HashSet<FileSystemPath>();
                    var treeFilesAreUnmodified = ProcessGatheredEntities(targetScanPath, results, parentFolderIdAndPath, parentObjectId);

                    ThrowExceptionIfCancelled();
                    // A false result means processing the gathered entities failed. The scan
                    // throws instead of committing a partial view.
                    if (!treeFilesAreUnmodified)
                    {
                        _logger.Log(LogType.Information, "Returning empty result from scan of {rootScanPath} in {targetScanPath} because scan failed", rootScanPath.Value, targetScanPath);
                        throw new WorkspaceApplyScanInvalidResultException("The workspace scan failed", null);
                    }

                    ThrowExceptionIfCancelled();
                    // The order matters here. Placeholder entries for metadata-only files are
                    // created first, then database ids are assigned, and only then are the ids
                    // collected as encountered. This lets the ids assigned in the step before be
                    // included.
                    modifiedObjects = CreateNewPlaceholderEntryForMetaOnlyContent(modifiedObjects, metadataOnlyFiles, collections);

                    ThrowExceptionIfCancelled();
                    modifiedObjects = AssignDbIdsToFilesRequiringIt(modifiedObjects, collections, _logger);

                    // Allow the two partial mutations below to finish before we cancel again.
                    ThrowExceptionIfCancelled();
                    // Any id seen more than once is logged with extra details rather than
                    // rejected.
                    foreach (var unwantedObjectId in modifiedObjects.Select(p => p.ObjectHash))
                    {
                        encounteredObjectIds.AddAndLogMoreDetailsOnDuplicate(unwantedObjectId, "encounteredObjectIds", _logger);
                    }

                    CollectUnusedDbObjectIdsIntoEncounteredObjectIds(encounteredObjectIds, modifiedObjects, collections, _logger);

                    ThrowExceptionIfCancelled();
                    foreach (var modifiedObject in modifiedObjects)
                    {
                        allModifiedEntityPaths.Add(new FileSystemPath(modifiedObject.Path));
                    }

                    foreach (var metadataOnlyFile in metadataOnlyFiles.Values)
                    {
                        allModifiedEntityPaths.Add(new FileSystemPath(metadataOnlyFile.Path));
                    }

                    // Hint paths are added to the modified set even when no change was found
                    // there, so those paths are reported as rescanned.
                    if (hintPaths != null)
                    {
                        foreach (var hintPath in hintPaths)
                        {
                            allModifiedEntityPaths.Add(hintPath);
                        }
                    }

                    // The duplicate placeholder check runs only for a positive level. At zero, no
                    // duplicates are collected from the workspace, and only the ones found while
                    // reading the trees are passed to the commit.
                    if (_settings.DuplicatePlaceHolderCheckLevel > 0)
                    {
                        using (var perfLog3 =
                               _logger.CreatePerformanceLog(LogType.Information, null, null,
                                   "CheckForDuplicatesAtDatabaseLocations called for {scanType}",
                                   workspaceScanAnalyticsData.ScanType))
                        {
                            perfLog.AddCustomProperties((KeyValuePair<string, string>[])[
                                KeyValuePairUtils.CreateStringPair("Initial workspaceIdsToEntities.Count",
                                    workspaceIdsToEntities.Count),
                                KeyValuePairUtils.CreateStringPair("Initial collections.Ids.Count",
                                    collections.Ids.Count),
                                KeyValuePairUtils.CreateStringPair("Initial duplicateWorkspacePathsToRemove.Count",
                                    duplicateWorkspacePathsToRemove.Count),
                                KeyValuePairUtils.CreateStringPair("Initial modifiedObjects.Count",
                                    modifiedObjects.Count),
                                KeyValuePairUtils.CreateStringPair("Initial allModifiedEntityPaths.Count",
                                    allModifiedEntityPaths.Count),
                                KeyValuePairUtils.CreateStringPair("Initial metadataOnlyFiles.Count",
                                    metadataOnlyFiles.Count)
                            ]);
                            // The callback keeps the scan's own collections consistent with each
                            // removed duplicate before the commit uses them.
                            _duplicatePlaceholderChecker.CheckForDuplicatesAtDatabaseLocations(
                                workspaceScanAnalyticsData.ScanType,
                                workspaceIdsToEntities, collections,
                                (uniqueId, entityToKeep, entityToRemove) =>
                                    RemoveDuplicateFromDataStructures(uniqueId, entityToKeep, entityToRemove,
                                        workspaceIdsToEntities,
                                        modifiedObjects, allModifiedEntityPaths,
                                        metadataOnlyFiles, duplicateWorkspacePathsToRemove));

                            perfLog3.AddCustomProperties((KeyValuePair<string, string>[])[
                                KeyValuePairUtils.CreateStringPair("Final workspaceIdsToEntities.Count",
                                    workspaceIdsToEntities.Count),
                                KeyValuePairUtils.CreateStringPair("Final collections.Ids.Count",
                                    collections.Ids.Count),
                                KeyValuePairUtils.CreateStringPair("Final duplicateWorkspacePathsToRemove.Count",
                                    duplicateWorkspacePathsToRemove.Count),
                                KeyValuePairUtils.CreateStringPair("Final modifiedObjects.Count",
                                    modifiedObjects.Count),
                                KeyValuePairUtils.CreateStringPair("Final allModifiedEntityPaths.Count",
                                    allModifiedEntityPaths.Count),
                                KeyValuePairUtils.CreateStringPair("Final metadataOnlyFiles.Count",
                                    metadataOnlyFiles.Count)
                            ]);
                            ThrowExceptionIfCancelled();
                        }
                    }

                    workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers
                        .DuplicateCheck);


                    // File system changed, re-aqquire db state
                    var writeTempStore = syncStore.LockStore("CompareWorkspaceInternal");
                    // The write lock taken just above is released in the finally below on every
                    // path, including the hash mismatch and any failure inside the commit.
                    try
                    {
                        // The scan ran without any store lock, so another writer may have
                        // committed in the meantime. The scan result was computed against the two
                        // hashes read earlier; if either differs now, the whole scan is discarded
                        // rather than merged into a newer tree.
                        if (localCommitHash.Value != writeTempStore.GetLocalCommitHash().Value ||
                            sharedCommitHash.Value != writeTempStore.GetSharedCommitHash().Value)
                        {
                            throw new WorkspaceScanDatabaseChangedException(
                                $"Database changed during filesystem scan. Expected local hash '{localCommitHash}' found '{writeTempStore.GetLocalCommitHash()}', expected shared hash '{sharedCommitHash}', found '{writeTempStore.GetSharedCommitHash()}'.",
                                null);
                        }

                        workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers
                            .StoreWriteLoc);

                        // The commit receives the hashes checked above together with the writable
                        // store. Both duplicate lists go in: those found in the workspace and
                        // those found in the database trees.
                        var result = CommitScantoDbAndConvertToReturnCurrency(rootScanPath, targetScanPath,
                            treeFilesAreUnmodified, writeTempStore, localCommitHash.Value, sharedCommitHash.Value,
                            modifiedObjects, maybeDeletedItems, encounteredObjectIds, hintPaths ?? [],
                            requestedDownloads, requestedDehydrations,
                            excludedPaths, duplicateWorkspacePathsToRemove, collections.DuplicatesToRemove,
                            pendingDeleteTracker, workspaceScanAnalyticsData, ThrowExceptionIfCancelled);


                        var customLogProps = new List<KeyValuePair<string, string>>(5)
                        {
                            new KeyValuePair<string, string>("Requested Files for download",
                                requestedDownloads.Count.ToString(CultureInfo.InvariantCulture)),
                            new KeyValuePair<string, string>("Requested Files for dehydration",
                                requestedDehydrations.Count.ToString(CultureInfo.InvariantCulture)),
                            new KeyValuePair<string, string>("Total Folders",
                                folderCount.ToString(CultureInfo.InvariantCulture)),
                            new KeyValuePair<string, string>("Total Files",
                                fileCount.ToString(CultureInfo.InvariantCulture)),
                            new KeyValuePair<string, string>("Path", rootScanPath.Value),
                        };

                        workspaceScanAnalyticsData.FileCount = fileCount;
                        workspaceScanAnalyticsData.FolderCount = folderCount;

                        // For each status type across all paths, its count is added as a log
                        // property named after the type.
                        result.PathToObjectStatusList.SelectMany(static kvp => kvp.Value).GroupBy(static p => p.GetType()).ToDictionary(static p => p.Key, static p => p.Count()).ForEach(p => customLogProps.Add(new KeyValuePair<string, string>(p.Key.Name, p.Value.ToString(CultureInfo.InvariantCulture))));
                        perfLog.AddCustomProperties(customLogProps);
                        _logger.Log(LogType.Information, "Returning results from successful scan of {rootScanPath}", rootScanPath.Value);
                        ThrowExceptionIfCancelled();
                        // The watcher is stopped only after the last cancellation check, so a
                        // filesystem event until this point can still cancel the scan.
                        fsWatcherWrapper.Dispose();
                        workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers
                            .PostWriteLock);


                        return result;
                    }
                    finally
                    {
                        writeTempStore?.Dispose();
                    }
                }
            }
            catch (System.Exception ex)
            {
                workspaceScanAnalyticsData.Success = false;
                workspaceScanAnalyticsData.Exception = ex;
                _workspaceScannerAnalytics.LogAnalytics(workspaceScanAnalyticsData);
                throw;
            }
        }

        /// <summary>
        /// This runs for each duplicate pair. The kept entity takes over the shared id, and every
        /// record of the removed path is dropped so that path is not committed as modified.
        /// </summary>
        private static void RemoveDuplicateFromDataStructures(SyncObjectId uniqueId, IWorkspaceGatheredEntity entityToKeep, IWorkspaceGatheredEntity entityToRemove, Dictionary<SyncObjectId, IWorkspaceGatheredEntity> workspaceIdsToEntities, List<ModifiedObjectInfo> modifiedObjects, HashSet<FileSystemPath> allModifiedEntityPaths, Dictionary<SyncObjectId, ModifiedObjectInfo> metadataOnlyFiles, List<DuplicateToRemove> duplicateWorkspacePathsToRemove)
        {
            duplicateWorkspacePathsToRemove.Add(new DuplicateToRemove(entityToKeep, entityToRemove));

            //Does this item still exist? Remove it from all collections.
            modifiedObjects.RemoveAll(o => o.Path.Equals(entityToRemove.FileSystemPath, StringComparison.OrdinalIgnoreCase));
            workspaceIdsToEntities[uniqueId] = entityToKeep;
            allModifiedEntityPaths.Remove(entityToRemove.FileSystemPath);
            // The metadata-only entry is removed only when it belongs to the removed path. If the
            // entry under this id belongs to the kept entity, it stays.
            if (metadataOnlyFiles.TryGetValue(uniqueId, out var metadataOnlyFile) && metadataOnlyFile.Path.Equals(entityToRemove.FileSystemPath, StringComparison.OrdinalIgnoreCase))
            {
                metadataOnlyFiles.Remove(uniqueId);
            }
        }
    }
}
