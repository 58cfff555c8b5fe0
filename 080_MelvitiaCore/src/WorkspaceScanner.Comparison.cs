/*
 * Compares the files and folders on disk under a workspace root with the last local commit in the
 * sync store, and turns the differences into a committed scan result. CompareWorkspaceInternal
 * picks either a full scan of the root or a narrower scan under the deepest common folder of
 * changed-path hints. It reads the commit trees under a read lock, releases the lock, gathers the
 * disk entities, then walks them recursively against the stored trees to collect modified,
 * metadata-only, excluded, duplicate and possibly deleted items. It then takes the store under a
 * write lock, requires the local and shared commit hashes to be unchanged, and hands everything to
 * the commit step. A file system watcher runs throughout, and a shared check called between stages
 * aborts the scan on any reported change or on cancellation.
 */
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
using SyncEngine.Model;
using SyncEngine.Model.Store;
using SyncEngine.Scanning;
using SyncEngine.Utilities;
using ObjectType = Melvitia.FileSystem.Common.Contracts.ObjectType;
using Melvitia.Core.Utils;

namespace Melvitia.Core
{
    internal partial class WorkspaceScanner : IVirtualFileSystemComparer
    {
        /// <summary>
        /// Returns the committed comparison result or throws. A watcher that fails to start, a
        /// watcher-reported change, cancellation, an unreadable or changed store, and a failed tree
        /// walk all surface as exceptions, which the outer catch records in analytics before
        /// rethrowing. scanSource only changes the analytics label. pathsRequiringScanTracker may
        /// be null, which always forces a full scan.
        /// </summary>
        private CompareWorkspaceResult CompareWorkspaceInternal(ScanSource scanSource, FolderPath rootScanPath, ISyncStore syncStore, IPathsRequiringScanTracker? pathsRequiringScanTracker, IPendingDeleteTracker pendingDeleteTracker, CancellationToken? cancellationToken)
        {
            // One analytics record follows the whole call, and each stage stamps a marker on it
            // (Start, PreScan, StoreLock, StoreUnlock, PostGather, DuplicateCheck, StoreWriteLoc,
            // PostWriteLock), so the time spent in each stage can be derived from consecutive
            // markers.
            var workspaceScanAnalyticsData = _workspaceScannerAnalytics.CreateAnalyticsData();
            workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.Start);

            try
            {
#pragma warning disable AC0035 // Make performance log call conditional
                // This outer performance log spans the whole scan; on success it also receives the
                // download, dehydration, file and folder counters and one count per result status
                // type.
                using (var perfLog = _logger.CreatePerformanceLog(LogType.Information, null, null, "Checking workspace {rootScanPath} for changes...", rootScanPath))
#pragma warning restore AC0035 // Make performance log call conditional
                {

                    // Incremented by VisitFilesAndFolders, which captures them, so they count
                    // every nested file and folder the walk visits. They are published to the
                    // performance log and analytics only after the commit step succeeds.
                    var fileCount = 0L;
                    var folderCount = 0L;


                    
                    // Links to the caller's token when one is given, otherwise creates an
                    // independent source. Either way the source is handed to the watcher wrapper,
                    // and its token is the one the gatherer observes.
                    using var linkedCancellationTokenSource = cancellationToken != null ? CancellationTokenSource.CreateLinkedTokenSource(cancellationToken.Value) : new CancellationTokenSource();
                    var innerCancellationToken = linkedCancellationTokenSource.Token;


                    // Give FSW a chance to start monitoring before beginning the scan.
                    WorkspaceScanner.FileSystemWatcherExWrapper? fsWatcherWrapper;
                    try
                    {
                        // Created before the store is read or the disk is gathered, so the watcher
                        // is already running while the scan takes its snapshot of the store and
                        // the disk.
                        fsWatcherWrapper = new FileSystemWatcherExWrapper(_fileSystemWatcherFactory, _fileSystem, rootScanPath, linkedCancellationTokenSource, _scanningPathIgnoreFilter, _logger);
                    }
                    catch (Exception ex)
                    {
                        _logger.Log(LogType.Critical, null, null, ex, "Failed to initialize FileSystemWatcherEx for path {rootScanPath}", rootScanPath.Value);
                        // A watcher that cannot start is treated as an invalidated scan of this
                        // root rather than as a generic failure, and the original exception is
                        // kept as the inner exception.
                        throw new WorkspaceScanInvalidatedException("Failed to initialize FileSystemWatcherEx", ex, rootScanPath);
                    }
                    // The using declaration disposes the wrapper on every exit path. The success
                    // path also calls Dispose on it directly before returning.
                    using var fsWatcherScope = fsWatcherWrapper;

                    // Keeps only hint paths at or below the root. The prefix must match
                    // case-insensitively and be followed by the end of the string or a separator,
                    // unless the root itself already ends with one. For root C:\Proj, both C:\Proj
                    // and C:\Proj\a.txt pass, while C:\Project\a.txt fails because the character
                    // after the prefix is 'e'. Paths matched by the ignore filter are dropped. The
                    // list is null when no tracker was supplied.
                    var hintPaths = pathsRequiringScanTracker?.AllChangedPaths
                        .Where(path => path.Value.Length >= rootScanPath.Value.Length 
                                       && path.Value.StartsWith(rootScanPath.Value, StringComparison.OrdinalIgnoreCase)
                                       && (path.Value.Length == rootScanPath.Value.Length
                                           || rootScanPath.Value.EndsWith(Path.DirectorySeparatorChar.ToString())
                                           || path.Value[rootScanPath.Value.Length] == Path.DirectorySeparatorChar)
                                       && !(_scanningPathIgnoreFilter as ImmutableScanningPathIgnoreFilter)!.HasMatch(path)).ToImmutableList();
                    // The count stays null when there is no tracker, which keeps that case
                    // distinct from a tracker that reported zero relevant paths.
                    workspaceScanAnalyticsData.HintPathCount = hintPaths?.Count;

                    FolderPath targetScanPath;
                    // A partial scan needs at least one hint and a full scan of this root already
                    // recorded in the project cache. Without both, the whole root is scanned.
                    if (hintPaths != null && hintPaths.Count > 0 && _scannedProjectCache.HadFullScanForPath(rootScanPath))
                    {
                        // If the deepest common path names an existing directory, that directory
                        // is scanned. Otherwise, for example when it names a file
                        // C:\Proj\src\a.txt or a path that no longer exists, its parent
                        // C:\Proj\src is scanned instead.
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

                    // This only relabels the scan type for analytics. The target path chosen above
                    // still applies, so a ScanNow request may still scan just part of the
                    // workspace.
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

                    // Splits the part of the target below the root into folder names. Root C:\Proj
                    // and target C:\Proj\src\lib leave the remainder \src\lib, which gives the
                    // array [src, lib]. A full scan gives an empty array, because
                    // RemoveEmptyEntries drops the empty remainder.
                    var pathsToIgnore = targetScanPath.Value.Substring(rootScanPath.Value.Length).Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

                    IObjectHash localCommitHash;
                    IObjectHash sharedCommitHash;
                    SyncStoreCommit? sharedCommit;
                    WorkspaceScannerDatabaseCollections collections;
                    // The store is only read under this lock, and the lock is released before the
                    // disk gather, so the long gather does not hold it. The two commit hashes
                    // captured here are checked again under the write lock to detect any store
                    // change in between.
                    using (var storeReader = syncStore.LockStoreForRead("CompareWorkspaceInternal"))
                    {
                        workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.StoreLock);

                        localCommitHash = storeReader.GetLocalCommitHash();
                        var localCommit = storeReader.ReadObject<SyncStoreCommit>(localCommitHash);
                        sharedCommitHash = storeReader.GetSharedCommitHash();
                        sharedCommit = storeReader.ReadObject<SyncStoreCommit>(sharedCommitHash);


                        // ReadTrees turns the local commit tree into the lookup collections used
                        // below: PathToHash, TreeByHash, TreeHash, TreeById, FileByHash, Ids,
                        // IdToPath, PathToId and DuplicatesToRemove. It also receives the folder
                        // names below the root and a callback that resolves ids in the shared
                        // commit through this same reader. A null result is reported as an
                        // inconsistent database.
                        collections = ReadTrees(localCommit.Tree, storeReader, rootScanPath, pathsToIgnore, path => TryGetSharedParentFolderId(path, storeReader, sharedCommit), _logger, ThrowExceptionIfCancelled)
                            ?? throw new WorkspaceScanDatabaseInconsistentException("The database tree was inconsistent", null);
                    }

                    // From this point until the write lock is taken, no lock on the store is held.
                    workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.StoreUnlock);

                    // This check runs after both hashes were already used for reading. Its
                    // remaining effect is to guarantee non-null hashes for the comparison under
                    // the write lock.
                    if (localCommitHash is null || sharedCommitHash is null)
                    {
                        throw new InvalidOperationException();
                    }

                    // These accumulators are filled by VisitFilesAndFolders and later handed to
                    // the commit step. encounteredObjectIds collects store ids found in sync on
                    // disk, plus the ids of modified objects. maybeDeletedItems holds unclaimed
                    // tree items keyed by full path with ordinal comparison. metadataOnlyFiles
                    // holds candidates keyed by id, and duplicateWorkspacePathsToRemove holds
                    // keep/remove pairs for entries that share a cloud id.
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
                            // The gatherer observes innerCancellationToken. Its
                            // OperationCanceledException is routed through
                            // ThrowExceptionIfCancelled, so the caller sees either the watcher's
                            // invalidation exception or the token's own cancellation exception. A
                            // pending watcher event takes precedence over the token.
                            results = _workspaceGatherer.ScanAndGatherEntities(targetScanPath, innerCancellationToken);
                        }
                        catch (OperationCanceledException)
                        {
                            ThrowExceptionIfCancelled(); //This should actually always lead to an underlying call of ThrowExceptionIfCancelled.
                            throw new InvalidOperationException("BUG: CheckIfCancelled should have thrown due to inner or outer cancel."); //but just in case...
                        }
                        // These counts cover only the top-level entries of results. Nested
                        // children of gathered folders are not included, unlike fileCount and
                        // folderCount, which the recursive walk maintains.
                        perfLog2.AddCustomProperties((KeyValuePair<string, string>[])
                        [
                            new KeyValuePair<string, string>("Files", results.Count(p => p is IWorkspaceGatheredFile).ToString(CultureInfo.InvariantCulture)),
                            new KeyValuePair<string, string>("Folders", results.Count(p => p is IWorkspaceGatheredFolder).ToString(CultureInfo.InvariantCulture))
                        ]);
                    }

                    // The PostGather marker is stamped after the gather's performance log has been
                    // disposed, so the gather duration includes that log's disposal.
                    workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers.PostGather);

                    // we have to do this again now, because the 'results' call may throw or the perflog marker destruct could throw.
                    ThrowExceptionIfCancelled();

                    // The tree stored under the root hash is the starting parent. When it is
                    // missing, the parent tree is null and its id is SyncObjectId.Empty, so no
                    // top-level entity finds a tree item to match.
                    var parentFolderIdAndPath = collections.TreeByHash.TryGetValue(collections.TreeHash, out var parentFolderAsTree) ? parentFolderAsTree : null;
                    var parentObjectId = parentFolderIdAndPath?.Id ?? SyncObjectId.Empty;
                    var allModifiedEntityPaths = new HashSet<FileSystemPath>();
                    // Matching starts at the target path with its gathered entities. A false
                    // result aborts the scan immediately below, before anything is merged or
                    // committed.
                    var treeFilesAreUnmodified = VisitFilesAndFolders(targetScanPath, results, parentFolderIdAndPath, parentObjectId);

                    ThrowExceptionIfCancelled();
                    if (!treeFilesAreUnmodified)
                    {
                        _logger.Log(LogType.Information, "Returning empty result from scan of {rootScanPath} in {targetScanPath} because scan failed", rootScanPath.Value, targetScanPath);
                        // A failed walk is reported as an invalid scan result rather than returned
                        // as a partial one.
                        throw new WorkspaceApplyScanInvalidResultException("The workspace scan failed", null);
                    }

                    ThrowExceptionIfCancelled();
                    // This runs only after the walk, once metadataOnlyFiles is complete. The
                    // returned list replaces modifiedObjects, and the duplicate-folder check below
                    // then works on that replaced list.
                    modifiedObjects = MergeMetadataOnlyFiles(modifiedObjects, metadataOnlyFiles, collections);

                    ThrowExceptionIfCancelled();
                    modifiedObjects = ScanForModifiedFolderDuplicateGuids(modifiedObjects, collections, _logger);

                    // Allow the two partial mutations below to finish before we cancel again.
                    ThrowExceptionIfCancelled();
                    // Every id in the final modifiedObjects list now counts as encountered, in
                    // addition to the in-sync ids the walk already added.
                    foreach (var unwantedObjectId in modifiedObjects.Select(p => p.SyncObject.Id))
                    {
                        encounteredObjectIds.AddAndLogMoreDetailsOnDuplicate(unwantedObjectId, "encounteredObjectIds", _logger);
                    }

                    // This call receives encounteredObjectIds only once it contains both the
                    // in-sync ids and the modified ids, along with the settled modifiedObjects
                    // list.
                    ReconcilePossibleMatches(encounteredObjectIds, modifiedObjects, collections, _logger);

                    ThrowExceptionIfCancelled();
                    // allModifiedEntityPaths collects every path this scan treats as changed: the
                    // modified objects, the metadata-only files and, when present, every filtered
                    // hint path, including hints whose files turned out to be unchanged.
                    foreach (var modifiedObject in modifiedObjects)
                    {
                        allModifiedEntityPaths.Add(new FileSystemPath(modifiedObject.Path));
                    }

                    foreach (var metadataOnlyFile in metadataOnlyFiles.Values)
                    {
                        allModifiedEntityPaths.Add(new FileSystemPath(metadataOnlyFile.Path));
                    }

                    if (hintPaths != null)
                    {
                        foreach (var hintPath in hintPaths)
                        {
                            allModifiedEntityPaths.Add(hintPath);
                        }
                    }

                    // The duplicate placeholder check runs only when the setting is positive. Its
                    // callback reuses RemoveDuplicateFromDataStructures, so any entry it drops
                    // also disappears from modifiedObjects, allModifiedEntityPaths and
                    // metadataOnlyFiles, and workspaceIdsToEntities then points at the kept
                    // entity.
                    if (_settings.DuplicatePlaceHolderCheckLevel > 0)
                    {
                        using (var perfLog3 =
                               _logger.CreatePerformanceLog(LogType.Information, null, null,
                                   "CheckForDuplicatesAtDatabaseLocations called for {scanType}",
                                   workspaceScanAnalyticsData.ScanType))
                        {
                            // The initial counts go onto the outer scan performance log and the
                            // final counts onto perfLog3, so comparing before and after needs both
                            // log entries.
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
                    try
                    {
                        // If either commit hash moved after the read lock was released, the
                        // comparison built from the earlier snapshot is stale, and the scan is
                        // abandoned with WorkspaceScanDatabaseChangedException. The message reads
                        // both current hashes from the store again.
                        if (localCommitHash.Value != writeTempStore.GetLocalCommitHash().Value ||
                            sharedCommitHash.Value != writeTempStore.GetSharedCommitHash().Value)
                        {
                            throw new WorkspaceScanDatabaseChangedException(
                                $"Database changed during filesystem scan. Expected local hash '{localCommitHash}' found '{writeTempStore.GetLocalCommitHash()}', expected shared hash '{sharedCommitHash}', found '{writeTempStore.GetSharedCommitHash()}'.",
                                null);
                        }

                        workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers
                            .StoreWriteLoc);

                        // Everything collected is handed over while the write lock is held, and a
                        // null hint list is passed as an empty one. ThrowExceptionIfCancelled is
                        // passed in as well, so the commit step has access to the same watcher and
                        // cancellation check.
                        var result = CommitScantoDbAndConvertToReturnCurrency(rootScanPath, targetScanPath,
                            treeFilesAreUnmodified, writeTempStore, localCommitHash.Value, sharedCommitHash.Value,
                            modifiedObjects, maybeDeletedItems, encounteredObjectIds, hintPaths ?? ImmutableList<FileSystemPath>.Empty,
                            requestedDownloads, requestedDehydrations,
                            excludedPaths, duplicateWorkspacePathsToRemove, collections.DuplicatesToRemove,
                            pendingDeleteTracker, workspaceScanAnalyticsData, ThrowExceptionIfCancelled);


                        // fileCount and folderCount are the recursive totals from the walk, unlike
                        // the top-level counts attached after gathering.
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

                        // Flattens every status list in the result, groups the statuses by runtime
                        // type, and adds one property per type, named after the type. For example,
                        // three statuses of one type and one of another yield two properties with
                        // the values 3 and 1.
                        result.PathToObjectStatusList.SelectMany(static kvp => kvp.Value).GroupBy(static p => p.GetType()).ToDictionary(static p => p.Key, static p => p.Count()).ForEach(p => customLogProps.Add(new KeyValuePair<string, string>(p.Key.Name, p.Value.ToString(CultureInfo.InvariantCulture))));
                        perfLog.AddCustomProperties(customLogProps);
                        _logger.Log(LogType.Information, "Returning results from successful scan of {rootScanPath}", rootScanPath.Value);
                        // A watcher event or cancellation detected here still throws, even though
                        // the commit step has already run. In that case the caller receives the
                        // exception instead of this result.
                        ThrowExceptionIfCancelled();
                        // Stops the watcher before returning. The using declaration disposes it
                        // again when the scope exits.
                        fsWatcherWrapper.Dispose();
                        workspaceScanAnalyticsData.RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers
                            .PostWriteLock);


                        return result;
                    }
                    finally
                    {
                        // Releases the write lock on every path, including the hash-mismatch
                        // exception and any exception from the commit step.
                        writeTempStore?.Dispose();
                    }

                    #region Helpers

                    // Matches one folder level of gathered entities against parentTree by name,
                    // recurses into each subfolder, and writes into the accumulators captured from
                    // the enclosing method. parentTree is null for temporary folders, for folders
                    // without a stored tree, and when the root tree is missing; in those cases no
                    // entity at that level finds a tree item. Any unclaimed tree items of the
                    // level become maybe-deleted entries at the end.
                    bool VisitFilesAndFolders(
                        string path,
                        ICollection<IWorkspaceGatheredEntity> gatheredEntities,
                        SyncStoreTree parentTree,
                        SyncObjectId parentTreeId)
                    {
                        // Rebuilt on every call from all the sets in
                        // collections.DuplicatesToRemove. These items are kept out of name
                        // matching, so no disk entity can claim them and they are never reported
                        // as maybe deleted.
                        var allDuplicateTreeItems = new HashSet<SyncStoreTree.TreeItem>();
                        foreach (var duplicateSetToRemove in collections.DuplicatesToRemove.Values)
                        {
                            foreach (var duplicate in duplicateSetToRemove)
                            {
                                allDuplicateTreeItems.Add(duplicate);
                            }
                        }

                        var unfilterTreeObjectList = parentTree?.Objects ?? Enumerable.Empty<SyncStoreTree.TreeItem>();
                        var nonDuplicateTreeObjectList = unfilterTreeObjectList.Where(CheckFunc);
                        // Names that occur more than once in the unfiltered tree, compared
                        // case-insensitively, are removed from matching entirely, which also
                        // guarantees that Single() below finds exactly one item. For example,
                        // items A.txt, a.TXT and b leave only b in the map. A disk file named
                        // a.txt then gets no tree item, and neither A.txt nor a.TXT is reported as
                        // maybe deleted.
                        var namesWithMultipleItems = new HashSet<string>(
                            unfilterTreeObjectList.GroupBy(static x => x.Name, StringComparer.OrdinalIgnoreCase)
                                                  .Where(static g => g.Count() > 1)
                                                  .Select(x => x.Key),
                            StringComparer.OrdinalIgnoreCase);

                        // Entries are removed from this map as disk entities claim them. Whatever
                        // remains after the loop is treated as maybe deleted at this path.
                        var treeObjectsByName = nonDuplicateTreeObjectList.GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                                                                          .Where(g => !namesWithMultipleItems.Contains(g.Key))
                                                                          .ToDictionary(g => g.Key, g => g.Single(), StringComparer.OrdinalIgnoreCase);

                        foreach (var entity in gatheredEntities)
                        {
                            ThrowExceptionIfCancelled();
                            // A name match of the wrong kind is discarded just below, so a disk
                            // folder never pairs with a stored file item, and a disk file never
                            // pairs with a stored tree.
                            TryGetTreeObject(entity.Name, out var treeObject);

                            if (entity is IWorkspaceGatheredFolder folder)
                            {
                                if (treeObject != null && treeObject.Type != TreeItemType.Tree)
                                {
                                    treeObject = null;
                                }

                                var folderPath = folder.FullPath;
                                // folderPathHash stays null when the store has no tree at this
                                // path, which keeps the folder out of the in-sync branch.
                                _ = collections.PathToHash.TryGetValue(folderPath, out var folderPathHash);
                                folderCount++;

                                SyncStoreTree folderStoreTree;
                                SyncObjectId objectId;

                                // In-sync branch: the stored tree becomes the parent for the
                                // folder's children, and its item is claimed so it is not reported
                                // as maybe deleted. The TreeByHash indexer throws if the hash
                                // found in PathToHash has no tree.
                                if (folder.IsInSync && treeObject != null && folderPathHash != null)
                                {
                                    HashSetExtensions.AddAndLogMoreDetailsOnDuplicate(encounteredObjectIds, treeObject.Id, nameof(encounteredObjectIds), _logger);
                                    folderStoreTree = collections.TreeByHash[folderPathHash];
                                    _ = treeObjectsByName.Remove(folder.Name);
                                    objectId = treeObject.Id;
                                }
                                else if (folder.HasNoStates)
                                {
                                    // A folder with no states gets a temporary id and a null tree.
                                    // All its children are therefore visited without tree items.
                                    var newId = FileSystemId.MakeTemporaryId();
                                    folderStoreTree = null;
                                    objectId = newId.UniqueId;

                                    // check for pending operations and replace the temp folder with the actual folder
                                    var pendingDeleteObject = pendingDeleteTracker.TryGetPendingDelete(folderPath);

                                    // When a pending delete is tracked for this path, the entry
                                    // takes that object's id, parent id and provider metadata
                                    // instead of the temporary values. The objectId used for the
                                    // recursion stays the temporary id either way.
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
                                    // The remaining folders carry a cloud id. If an earlier entity
                                    // in this scan already claimed the id, the duplicate handler
                                    // picks one. PreferExisting drops the current folder and skips
                                    // it, including its whole subtree. Otherwise the earlier
                                    // entity is dropped and the current folder takes over the id.
                                    var id = folder.GetCloudUniqueId(_workspaceGatherer);
                                    var cloudMetaData = folder.GetCloudMetaData(_workspaceGatherer);
                                    if (workspaceIdsToEntities.TryGetValue(id, out var prevEntity))
                                    {
                                        var result = _duplicateHandler.CompareWorkspaceEntities(prevEntity, entity, ExistsAsTreeInCollections);
                                        if (result == WorkspaceEntityComparisonResult.PreferExisting)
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
                                    // The recursion uses the matched tree item's id when there is
                                    // one, and the cloud id otherwise. The stored tree found under
                                    // that id supplies the children's tree and, when present,
                                    // provider metadata that takes precedence over the cloud
                                    // metadata.
                                    objectId = treeObject?.Id ?? id;
                                    _ = collections.TreeById.TryGetValue(objectId, out folderStoreTree);
                                    var providerMetaData = folderStoreTree?.ProviderMetadata ?? cloudMetaData;

                                    // Recorded with Keep even when the folder matches its stored
                                    // tree, so each cloud-id folder that survives the duplicate
                                    // check appears in modifiedObjects.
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

                                // Children are matched against folderStoreTree, which is null for
                                // temporary folders and for cloud folders with no stored tree
                                // under objectId.
                                var result1 = VisitFilesAndFolders(folderPath, folder.Children, folderStoreTree, objectId);
                                if (!result1)
                                {
                                    return false;
                                }
                            }
                            else if (entity is IWorkspaceGatheredFile file)
                            {
                                if (treeObject != null && treeObject.Type != TreeItemType.File)
                                {
                                    treeObject = null;
                                }

                                fileCount++;
                                var filePath = file.FullPath;
                                // Download and dehydration requests are recorded for every file
                                // reached here, before the duplicate check, so a file later
                                // dropped as a duplicate still stays in these lists.
                                if (file.RequestedDownload)
                                {
                                    requestedDownloads.Add(filePath);
                                }

                                if (file.RequestedDehydration)
                                {
                                    requestedDehydrations.Add(filePath);
                                }

                                // In-sync files only claim their tree item and mark its id as
                                // encountered. Unlike in-sync folders, they add nothing to
                                // modifiedObjects.
                                if (file.IsInSync && treeObject is not null)
                                {
                                    HashSetExtensions.AddAndLogMoreDetailsOnDuplicate(encounteredObjectIds, treeObject.Id, nameof(encounteredObjectIds), _logger);
                                    _ = treeObjectsByName.Remove(file.Name);
                                }
                                else if (file.HasNoStates)
                                {
                                    // A stateless file that is excluded only goes into
                                    // excludedPaths. Otherwise it becomes a create-or-replace
                                    // entry. When a pending delete exists for this path, that
                                    // object's id, parent id and metadata are reused; otherwise
                                    // the entry gets a new temporary id under parentTreeId.
                                    if (file.GetIsExcluded(_workspaceGatherer))
                                    {
                                        excludedPaths.Add(filePath);
                                    }
                                    else
                                    {
                                        // check for pending operations and replace the temp file with the actual file
                                        var pendingDeleteObject = pendingDeleteTracker.TryGetPendingDelete(filePath);
                                        ModifiedObjectInfo modifiedObjectInfo;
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
                                    // Uses the same duplicate resolution as for folders, except
                                    // that the handler receives the file-existence test.
                                    var id = file.GetCloudUniqueId(_workspaceGatherer);
                                    if (workspaceIdsToEntities.TryGetValue(id, out var prevEntity))
                                    {
                                        var result = _duplicateHandler.CompareWorkspaceEntities(prevEntity, entity, ExistsAsFileInCollections);
                                        if (result == WorkspaceEntityComparisonResult.PreferExisting)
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
                                    // For an excluded cloud file, processing stops when the
                                    // placeholder exclusion reports satisfied; a null or false
                                    // result continues. If the store does not know the id, the
                                    // path is excluded. If the store knows the id under a
                                    // different file name, compared case-insensitively, the path
                                    // is excluded as a rename. A known id with the same name, or
                                    // with no stored path, goes on to normal classification.
                                    var isExcluded = file.GetIsExcluded(_workspaceGatherer);
                                    if (isExcluded)
                                    {
                                        var isSatisfied = file.TryGetPlaceholderExcluded(_workspaceGatherer);
                                        if (isSatisfied == true)
                                        {
                                            continue;
                                        }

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

                                    // Built from the cloud id and cloud metadata. The branches
                                    // below decide whether it is recorded as modified, replaced by
                                    // a temporary id, kept as metadata-only, re-keyed to the
                                    // stored item's id, or not recorded at all.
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

                                    // Modified content is always recorded with Keep. The tree item
                                    // is claimed only when its id equals the cloud id; otherwise
                                    // it remains a maybe-deleted candidate.
                                    if (file.GetIsModified(_workspaceGatherer))
                                    {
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
                                        // The cloud id is replaced by a fresh temporary id and the
                                        // tree item is null, so the file is treated as new. This
                                        // applies only to a hydrated file with no name match, a
                                        // non-temporary id, and an id that the store does not
                                        // contain.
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
                                        // Dehydrated files, and files whose id is already mapped
                                        // to some stored path, become metadata-only candidates
                                        // keyed by id, which MergeMetadataOnlyFiles handles after
                                        // the walk. They do not claim their tree item here.
                                        metadataOnlyFiles.AddOrThrowMoreDetailsOnDuplicate(
                                            syncFile.Id,
                                            new ModifiedObjectInfo(filePath, syncFile, treeObject, PlaceholderOperation.Keep, file),
                                            nameof(metadataOnlyFiles),
                                            _logger);
                                    }
                                    else if (treeObject != null)
                                    {
                                        // This is a hydrated, unmodified file whose id matches no
                                        // stored path but whose name matches a tree item, and it
                                        // claims that item. With non-blank cloud metadata the
                                        // entry is re-keyed to the tree item's id; otherwise the
                                        // cloud-id SyncFile is kept. A file that fits none of
                                        // these branches is recorded only in
                                        // workspaceIdsToEntities.
                                        _ = treeObjectsByName.Remove(file.Name);
                                        syncFile = string.IsNullOrWhiteSpace(metaData) ? syncFile : new SyncFile(treeObject.Id, parentTreeId, metaData, file.Name, file.FileSize, 0, file.CreateTime, file.LastWriteTime);
                                        modifiedObjects.Add(new ModifiedObjectInfo(filePath, syncFile, treeObject, PlaceholderOperation.Keep, file));
                                    }
                                }
                            }
                        }

                        foreach (var kvp in treeObjectsByName)
                        {
                            // Each unclaimed, unambiguous, non-duplicate tree item of this level
                            // becomes a maybe-deleted entry keyed by its full path. For example,
                            // path C:\Proj\src and name old.txt give the key C:\Proj\src\old.txt.
                            maybeDeletedItems.AddOrThrowMoreDetailsOnDuplicate(Path.Combine(path, kvp.Key), kvp.Value, nameof(maybeDeletedItems), _logger);
                        }

                        return true;

                        void TryGetTreeObject(string name, out SyncStoreTree.TreeItem treeObject)
                        {
                            // Leaves treeObject null when the name is unknown, ambiguous, or
                            // already claimed by an earlier entity at this level.
                            _ = treeObjectsByName.TryGetValue(name, out treeObject);
                        }

                        bool CheckFunc(SyncStoreTree.TreeItem treeItem)
                        {
                            // Keeps an item only if no entry in the duplicate set is equal to it
                            // under TreeItem.Equals.
                            return !allDuplicateTreeItems.Any(t => t.Equals(treeItem));
                        }

                        bool ExistsAsTreeInCollections(FileSystemPath path)
                        {
                            // Passed to the duplicate handler for folders. It returns true only
                            // when the store maps the path to a hash that resolves to a tree.
                            var hasHash = collections.PathToHash.TryGetValue(path, out var hash);
                            if (!hasHash)
                            {
                                return false;
                            }

                            _ = collections.TreeByHash.TryGetValue(hash, out var tree);
                            return tree != null;
                        }

                        bool ExistsAsFileInCollections(FileSystemPath path)
                        {
                            // The file counterpart: it returns true only when the path's hash
                            // resolves to a stored file.
                            var hasHash = collections.PathToHash.TryGetValue(path, out var hash);
                            if (!hasHash)
                            {
                                return false;
                            }

                            _ = collections.FileByHash.TryGetValue(hash, out var storeFile);
                            return storeFile != null;
                        }
                    }

                    SyncObjectId? TryGetSharedParentFolderId(string path, ISyncStoreReader storeReader, SyncStoreCommit sharedCommit)
                    {
                        // Resolves the id at a path inside the shared commit's tree, relative to
                        // rootScanPath. ReadTrees calls it through the callback while the read
                        // lock is held.
                        return FindObjectIdAtPath(sharedCommit.Tree, path, rootScanPath, storeReader, _logger);
                    }

                    void ThrowExceptionIfCancelled()
                    {
                        // The watcher is checked first, so a detected file change always wins over
                        // plain cancellation and is reported as WorkspaceScanInvalidatedException
                        // naming the changed path. Only when no event is pending is the token
                        // checked, and ThrowIfCancellationRequested throws
                        // OperationCanceledException if cancellation was requested.
                        var wrapper = fsWatcherWrapper;
                        if (wrapper.FileSystemWatcherChangedEvent is not { } args)
                        {
                            innerCancellationToken.ThrowIfCancellationRequested();

                            return;
                        }

                        // The interrupting path is stored in analytics before throwing, so the
                        // catch block logs it together with the failure.
                        workspaceScanAnalyticsData.ActivityInterruptPath = args.FullPath;

                        var invalidatedException = new WorkspaceScanInvalidatedException(
                            $"Workspace invalidated due to file modification: `{args.FullPath}`, Change Type: {args.ChangeType}",
                            null,
                            new FileSystemPath(args.FullPath));

                        throw invalidatedException;
                    }

                    #endregion
                }
            }
            catch (System.Exception ex)
            {
                // Every exception from the scan, including cancellation and invalidation, marks
                // the analytics record as failed, attaches the exception, and logs the record
                // before the exception is rethrown unchanged.
                workspaceScanAnalyticsData.Success = false;
                workspaceScanAnalyticsData.Exception = ex;
                _workspaceScannerAnalytics.LogAnalytics(workspaceScanAnalyticsData);
                throw;
            }
        }

        /// <summary>
        /// Keeps the per-scan collections consistent after two disk entries were found with the
        /// same cloud id. The keep/remove pair is appended to duplicateWorkspacePathsToRemove,
        /// which later reaches the commit step. Everything gathered for the losing entry is
        /// withdrawn, and the id is pointed at the winner. It is called from the walk and from the
        /// duplicate placeholder check.
        /// </summary>
        private static void RemoveDuplicateFromDataStructures(SyncObjectId uniqueId, IWorkspaceGatheredEntity entityToKeep, IWorkspaceGatheredEntity entityToRemove, Dictionary<SyncObjectId, IWorkspaceGatheredEntity> workspaceIdsToEntities, List<ModifiedObjectInfo> modifiedObjects, HashSet<FileSystemPath> allModifiedEntityPaths, Dictionary<SyncObjectId, ModifiedObjectInfo> metadataOnlyFiles, List<DuplicateToRemove> duplicateWorkspacePathsToRemove)
        {
            // The pair is recorded before any cleanup, so it is kept even if the loser had
            // contributed nothing to the other collections yet.
            duplicateWorkspacePathsToRemove.Add(new DuplicateToRemove(entityToKeep, entityToRemove));

            //Does this item still exist? Remove it from all collections.
            modifiedObjects.RemoveAll(o => o.Path.Equals(entityToRemove.FileSystemPath, StringComparison.OrdinalIgnoreCase));
            workspaceIdsToEntities[uniqueId] = entityToKeep;
            allModifiedEntityPaths.Remove(entityToRemove.FileSystemPath);
            // The metadata-only entry under this id is removed only when it belongs to the losing
            // path. An entry already recorded for the kept entity stays.
            if (metadataOnlyFiles.TryGetValue(uniqueId, out var metadataOnlyFile) && metadataOnlyFile.Path.Equals(entityToRemove.FileSystemPath, StringComparison.OrdinalIgnoreCase))
            {
                metadataOnlyFiles.Remove(uniqueId);
            }
        }
    }
}
