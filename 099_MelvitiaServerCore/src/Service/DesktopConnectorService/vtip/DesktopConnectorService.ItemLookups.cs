/*
 * Answers batched item lookups for a desktop client: local cache state, items by relative or full
 * workspace path, items by permanent id, and permanent ids for item ids. Each public method
 * validates its input and then picks a mounted drive from _driveSelector or GetDriveFromId when
 * one matches. Without a drive it falls back to a legacy route through the providers of
 * m_dataSourceManager. The permanent-id and workspace-path lookups give every input its own Result
 * code instead of failing the whole batch, and most entry points run inside
 * ExecuteAndHandleExceptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Melvitia.Branding;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Net;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Providers;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using ExtensionMethods = Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using File = System.IO.File;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    // This class is the actual service implementation that's responsible for the app logic.
    internal sealed partial class DesktopConnectorService : IDesktopConnectorServiceInternal, IDesktopConnectorService
    {
        public IEnumerable<ItemLocalState> GetLocalState(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            // An empty sequence returns at once, so First() below always has an element; itemIds
            // is enumerated several times, so a lazy sequence is evaluated more than once.
            Check.IsNotNull(itemIds, nameof(itemIds));
            if (!itemIds.Any()) return Array.Empty<ItemLocalState>();
            // Only the first id picks the route, so the whole batch goes either to that drive or
            // to the legacy path.
            var drive = GetDriveFromId(itemIds.First());
            if (drive != null)
                return GetLocalState(drive, itemIds);
            else
                return GetLocalStateLegacy(executionContext, itemIds);
        }
        
        private IEnumerable<ItemLocalState> GetLocalStateLegacy(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            var coreContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);
            // Duplicate ids are removed by value before each one is resolved; an id that cannot be
            // resolved throws. The dictionary maps each resolved core item back to its ItemId, and
            // ToDictionary throws if two distinct ids resolve to equal core items.
            var dataSourceItemIdMap = itemIds.Distinct(ItemId.Comparer.ValueComparer).ToDictionary(i => CoreItemFromIdOrThrow(coreContext, i, nameof(GetLocalStateLegacy)));

            var dataSourceItems = dataSourceItemIdMap.Keys;

            var dataSourceItem = dataSourceItems.First();
            var dataSourceInstanceId = dataSourceItem.DataSourceId;
            // The provider below is chosen from the first item's data source, so a mixed batch is
            // rejected rather than partly answered.
            if (dataSourceItems.Any(item => item.DataSourceId != dataSourceInstanceId))
                throw new InvalidOperationException("All provided item Ids should be from the same data source.");

            var dataSourceProvider = m_dataSourceManager.ProviderById(dataSourceInstanceId);
            var coreLocalStates = dataSourceProvider.GetLocalState(coreContext, dataSourceItems);

            var result = new List<ItemLocalState>();
            foreach (var coreItemLocalState in coreLocalStates)
            {
                // The provider's state is matched to LocalState by enum member name, so any name
                // with no LocalState counterpart becomes NotApplicable. The indexer requires each
                // returned Item to equal one of the dictionary keys.
                var itemLocalState = new ItemLocalState(dataSourceItemIdMap[coreItemLocalState.Item], Enum.TryParse(coreItemLocalState.LocalState.ToString(), out LocalState localState) ? localState : LocalState.NotApplicable);
                result.Add(itemLocalState);
            }
            return result;
        }
        
        private static IEnumerable<ItemLocalState> GetLocalState(IMountedDrive drive, IEnumerable<ItemId> itemIds)
        {
            // The map goes from file-system path to ItemId; its keys are the paths queried, and it
            // turns each returned status back into the caller's id.
            var fileSystemPathToItemIds = ConvertIdsToPaths(drive, itemIds);
            var fileSystemObjectStatuses = drive.GetSyncStatuses(fileSystemPathToItemIds.Keys);

            var result = new List<ItemLocalState>();
            
            // One result is produced per status the drive returns, in that order; a path with no
            // status gets no entry.
            foreach (var fileSystemObjectStatus in fileSystemObjectStatuses)
            {
                result.Add(new ItemLocalState(fileSystemPathToItemIds[fileSystemObjectStatus.Path], 
                    ToVtipLocalState(fileSystemObjectStatus)));
            }
            
            return result;
        }

        /// <summary>
        /// Maps the two flags as a truth table: on disk but not synced gives New, both gives
        /// Cached, synced but not on disk gives NotCached, neither gives NotApplicable.
        /// </summary>
        private static LocalState ToVtipLocalState(IFileSystemItemStatus status)
        {
            if (status.OnDisk && !status.SyncedRemotely)
                return LocalState.New;
            if (status.OnDisk && status.SyncedRemotely)
                return LocalState.Cached;
            if (!status.OnDisk && status.SyncedRemotely)
                return LocalState.NotCached;
            
            return LocalState.NotApplicable;
        }


        public Item[] GetItemsByPaths(CoreExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths)
        {
            return ExecuteAndHandleExceptions(() =>
            {
                // The instance id picks the drive route; with no drive the legacy lookup returns a
                // map whose values become the result.
                var drive = _driveSelector.FindDriveByInstanceId(dataSourceInstanceId);
                if (drive != null)
                    return GetItemsByPaths(drive, paths);
                else
                    return GetItemMapByPathsLegacy(executionContext, dataSourceInstanceId, paths).Values.ToArray();
            });
        }

        private static Item[] GetItemsByPaths(IMountedDrive drive, IEnumerable<string> paths)
        {
            var workspacePath = drive.GetWorkspaceLocation();
            // Each caller path is treated as relative and joined onto the drive's workspace
            // location before the drive is queried.
            var fileSystemObjectPaths = paths.Select(x => new FileSystemPath(System.IO.Path.Combine(workspacePath, new RelativePath(x))));
            var fileSystemObjectInfosResults = drive.GetFileSystemExtendedInfos(fileSystemObjectPaths);
            var items = new List<Item>();
            // Only paths the drive returns info for produce items, so the array can be shorter
            // than the input and carries no link back to the requested path.
            foreach (var fileSystemObjectInfo in fileSystemObjectInfosResults.Values)
            {
                var item = fileSystemObjectInfo.ToVtipItem(drive);
                items.Add(item);
            }

            return items.ToArray();
        }

        public Item[] GetItemsByPaths(ExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths)
        {
            // Converts the context and delegates to the overload that does the work.
            return GetItemsByPaths(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), dataSourceInstanceId, paths);
        }
        
        
        // The Legacy Permanent ID guids were originally supported/created to uniquely identify data sources
        // The VFS Data Sources have different rules about instances, environments, etc. and therefore the legacy DS Id is not sufficient
        // This method and the next just map between the two guids (it's hacky, but it's just temporary while we switch everything to fully support the VFS)
        private static string GetDriveTypeFromLegacyPermanentIdGuid(string drivePermanentId)
        {
            // Matching is exact and case-sensitive; the braced and unbraced forms of one id map to
            // the same drive type, and any other value yields string.Empty.
            return drivePermanentId switch
            {
                "5654d41f-40ca-4746-820c-fe8e9fa605ca" => "Autodesk.DataSourceType.BIMDocs",
                "227BE7AD-2CCE-48D4-9A63-4C842B4C3582" => "Autodesk.DataSourceType.Fusion",
                "{227BE7AD-2CCE-48D4-9A63-4C842B4C3582}" => "Autodesk.DataSourceType.Fusion",
                _ => string.Empty,
            };
        }
        
        private static string GetLegacyPermanentIdGuidFromDriveType(string driveType)
        {
            // Reverse of the mapping above; it always returns the unbraced form, so a permanent id
            // sent with the braced provider id comes back serialized under the unbraced one.
            return driveType switch
            {
                "Autodesk.DataSourceType.BIMDocs" => "5654d41f-40ca-4746-820c-fe8e9fa605ca",
                "Autodesk.DataSourceType.Fusion" => "227BE7AD-2CCE-48D4-9A63-4C842B4C3582",
                _ => string.Empty,
            };
        }
        
        
        public IEnumerable<ItemWithPermanentId> GetItemsByPermanentIds(ExecutionContext executionContext, IEnumerable<string> permanentIds)
        {
            // Null throws and an empty input returns an empty array before any deserialization
            // happens.
            Check.IsNotNull(permanentIds, nameof(permanentIds));
            if (!permanentIds.Any()) return Array.Empty<ItemWithPermanentId>();
            
            // Lazy; it is enumerated once, by the grouping loop below.
            var realPermanentIds = permanentIds.Select(PermanentId.Deserialize);
            
            // Divide the Ids into drives
            
            var driveToPermanentIds = new Dictionary<DriveKey, IList<PermanentId>>();
            // Each id is routed by its provider id to a drive type and then to a drive, which may
            // be null; DriveKey wraps that result so ids can be grouped by the drive they reach.
            foreach (var id in realPermanentIds)
            {
                var drive = _driveSelector.FindDriveByType(GetDriveTypeFromLegacyPermanentIdGuid(id.ProviderId));
                var driveKey = new DriveKey(drive);
                if (driveToPermanentIds.ContainsKey(driveKey))
                    driveToPermanentIds[driveKey].Add(id);
                else
                    driveToPermanentIds[driveKey] = new List<PermanentId> { id };
            }

            IEnumerable<ItemWithPermanentId> results = Enumerable.Empty<ItemWithPermanentId>();
            foreach (var (driveKey, ids) in driveToPermanentIds)
            {
                var drive = driveKey.Drive;
                // A group with no drive takes the legacy path. A drive group runs the async lookup
                // and blocks on it, since this entry point is synchronous.
                var result = drive == null
                    ? GetItemsByPermanentIdsLegacy(executionContext, ids)
                    : GetItemsByPermanentIdsAsync(drive, ids, CancellationToken.None).GetSynchronousResult();
                results = results.Concat(result);
            }

            // Concat is lazy, so the per-group results are gathered here into a list and returned
            // read-only.
            return new List<ItemWithPermanentId>(results).ToReadOnly();
        }

        private IEnumerable<ItemWithPermanentId> GetItemsByPermanentIdsLegacy(ExecutionContext executionContext, IEnumerable<PermanentId> realPermanentIds)
        {
            // Empty input returns before the exception-handling wrapper runs.
            if (!realPermanentIds.Any()) return Array.Empty<ItemWithPermanentId>();

            return ExecuteAndHandleExceptions<IEnumerable<ItemWithPermanentId>>(() =>
            {
                // Keyed by the serialized permanent id with a case-insensitive comparer, so ids
                // differing only in case share one result.
                var results = new Dictionary<string, ItemWithPermanentId>(StringComparer.OrdinalIgnoreCase);

                // Divide the Ids into data sources
                var groupedIds = realPermanentIds.GroupBy(id => id.ProviderId, id => id.ItemId);

                foreach (var grouping in groupedIds)
                {
                    var dataSourcePermanentId = grouping.Key;
                    var itemPermanentIds = grouping.ToReadOnly();

                    try
                    {
                        // Connectivity is checked once per provider group; when offline, every id
                        // in the group gets DriveOffline and no provider is called.
                        if (_facilities.ConnectivityManager.ConnectivityState == ConnectivityState.Offline)
                        {
                            BuildItemWithPermanentIdErrorResults(results, dataSourcePermanentId, itemPermanentIds, Result.DriveOffline);
                            continue;
                        }
                        
                        var dataSourceService = m_dataSourceManager.ProviderByPermanentId(dataSourcePermanentId);
                        if (dataSourceService == null)
                        {
                            BuildItemWithPermanentIdErrorResults(results, dataSourcePermanentId, itemPermanentIds, Result.DriveNotFound);
                            continue;
                        }

                        // Providers of this data source type do not support permanent-id lookup,
                        // so their ids are reported NotSupported.
                        if (dataSourceService.DataSourceType.Equals("Autodesk.DataSourceType.Drive", StringComparison.OrdinalIgnoreCase))
                        {
                            BuildItemWithPermanentIdErrorResults(results, dataSourcePermanentId, itemPermanentIds, Result.NotSupported);
                            continue;
                        }

                        var dataSourceItems = dataSourceService.GetItemsByPermanentIds(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), itemPermanentIds);
                        // Each item the provider returns is stored under its re-serialized full
                        // permanent id with Success.
                        foreach (var (itemPermanentId, dataSourceItem) in dataSourceItems)
                        {
                            var realPermanentId = PermanentId.Serialize(dataSourcePermanentId, itemPermanentId);
                            var item = ShellItemFromCoreItem(dataSourceService, dataSourceItem);
                            results[realPermanentId] = new ItemWithPermanentId { ItemResult = Result.Success, PermanentId = realPermanentId, Item = item };
                        }

                        // Runs after the successes: the helper skips keys already present, so only
                        // ids the provider did not return become ItemNotFound. For a group asking
                        // for a and b where only a comes back, a stays Success and b becomes
                        // ItemNotFound.
                        BuildItemWithPermanentIdErrorResults(results, dataSourcePermanentId, itemPermanentIds, Result.ItemNotFound);
                    }
                    catch (ProviderException ex)
                    {
                        // An authentication failure marks the group's remaining ids NotLoggedIn
                        // and moves on to the next group; any other provider error propagates out
                        // of the batch.
                        if (ex.IsAuthenticationError)
                        {
                            BuildItemWithPermanentIdErrorResults(results, dataSourcePermanentId, itemPermanentIds, Result.NotLoggedIn);
                        }
                        else
                        {
                            throw;
                        }
                    }
                    catch (ExpectedException e)
                    {
                        throw HandleExpectedException(e);
                    }
                }

                // One entry per distinct id that was asked for, in dictionary order rather than
                // input order.
                return new ReadOnlyCollection<ItemWithPermanentId>(results.Values.ToArray());             
            });
        }
        
        private async Task<IEnumerable<ItemWithPermanentId>> GetItemsByPermanentIdsAsync(
            IMountedDrive drive, IEnumerable<PermanentId> permanentIds, CancellationToken ct)
        {
            // Empty input skips the drive call.
            if (!permanentIds.Any())
                return Array.Empty<ItemWithPermanentId>();
            
            // Unlike the legacy path, this dictionary uses the default case-sensitive string
            // comparer.
            var results = new Dictionary<string, ItemWithPermanentId>();
            var itemPermanentIds = permanentIds.Select(id => id.ItemId);

            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, which matters because GetItemsByPermanentIds blocks on this task.
            var result = await drive.GetItemsByPermanentIdsAsync(itemPermanentIds,  ct).ConfigureAwait(false);
            foreach (var item in result)
            {
                // The provider part of the id comes from the drive's type, not from the id the
                // caller sent.
                var permanentId = PermanentId.Serialize(GetLegacyPermanentIdGuidFromDriveType(drive.Settings.DriveType), item.Key);
                results[permanentId] = new ItemWithPermanentId 
                    {
                        Item = item.Value.ToVtipItem(drive),
                        ItemResult = Result.Success,
                        PermanentId = permanentId,
                    };
            }
            // Fills every requested id the drive did not return with ItemNotFound, keyed the same
            // way as the successes above.
            BuildItemWithPermanentIdErrorResults(results, GetLegacyPermanentIdGuidFromDriveType(drive.Settings.DriveType), itemPermanentIds, Result.ItemNotFound);

            return results.Values;
        }

        /// <summary>
        /// Adds an entry with the given result only for ids that have none yet, so it never
        /// overwrites a success. Callers use it to mark a whole group or to fill the gaps after a
        /// partial answer.
        /// </summary>
        private static void BuildItemWithPermanentIdErrorResults(IDictionary<string, ItemWithPermanentId> results, string dataSourcePermanentId, IEnumerable<string> itemPermanentIds, Result itemResult)
        {
            foreach (var itemPermanentId in itemPermanentIds)
            {
                var permanentId = PermanentId.Serialize(dataSourcePermanentId, itemPermanentId);
                if (results.ContainsKey(permanentId)) continue;
                results[permanentId] = new ItemWithPermanentId { ItemResult = itemResult, PermanentId = permanentId };
            }
        }

        public IEnumerable<ItemIdWithPermanentId> GetPermanentIds(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            Check.IsNotNull(itemIds, nameof(itemIds));
            // Null throws and an empty input returns an empty array without entering the exception
            // wrapper.
            if (!itemIds.Any()) return Array.Empty<ItemIdWithPermanentId>();

            return ExecuteAndHandleExceptions<IEnumerable<ItemIdWithPermanentId>>(() =>
            {
                // This overload looks at the whole collection of ids to pick a drive; without one,
                // the legacy path handles the batch.
                var drive = GetDriveFromId(itemIds);
                if (drive != null)
                    return GetPermanentIds(drive, itemIds);
                else
                    return GetPermanentIdsLegacy(executionContext, itemIds);
            });
        }

        /// <summary>
        /// Resolves ids one at a time, keeping input order and duplicates. An authentication
        /// failure or an empty permanent id affects only that item's result.
        /// </summary>
        private IEnumerable<ItemIdWithPermanentId> GetPermanentIdsLegacy(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            var result = new List<ItemIdWithPermanentId>();

            foreach (var itemId in itemIds)
            {
                try
                {
                    // If the user is offline, return a network error result for all the items
                    if (_facilities.ConnectivityManager.ConnectivityState == ConnectivityState.Offline)
                    {
                        result.Add(new ItemIdWithPermanentId { ItemResult = Result.DriveOffline, ItemId = itemId });
                        continue;
                    }

                    // The data source id comes from the converted id. When no provider is found,
                    // the result tells an unmounted drive apart from one that is not known at all.
                    var melvitiaId = itemId.ToMelvitiaId();
                    var ds = m_dataSourceManager.ProviderByIdOrNull(melvitiaId.DataSourceId);
                    if (ds == null)
                    {
                        result.Add(new ItemIdWithPermanentId { ItemResult = m_dataSourceManager.IsUnmountedDrive(melvitiaId.DataSourceId) ? Result.DriveNotMountedInFinder : Result.DriveNotFound, ItemId = itemId });
                        continue;
                    }

                    if (ds.DataSourceType.Equals("Autodesk.DataSourceType.Drive", StringComparison.OrdinalIgnoreCase))
                    {
                        result.Add(new ItemIdWithPermanentId { ItemResult = Result.NotSupported, ItemId = itemId });
                        continue;
                    }

                    // A null item means the id no longer resolves, so the item is reported
                    // ItemNotFound before any permanent id is requested.
                    var vtipItem = CoreItemFromId(executionContext, itemId);
                    if (vtipItem == null)
                    {
                        result.Add(new ItemIdWithPermanentId { ItemResult = Result.ItemNotFound, ItemId = itemId });
                        continue;
                    }

                    var dataSourcePermanentId = ds.GetProviderPermanentId(executionContext.ToCoreExecutionContext(_facilities.ProcessManager));
                    var itemPermanentId = ds.GetItemPermanentId(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), vtipItem);

                    // Both halves must be non-empty to serialize a full id; otherwise the result
                    // is Unknown with no PermanentId.
                    if (!string.IsNullOrEmpty(dataSourcePermanentId) && !string.IsNullOrEmpty(itemPermanentId))
                    {
                        result.Add(new ItemIdWithPermanentId { ItemResult = Result.Success, PermanentId = PermanentId.Serialize(dataSourcePermanentId, itemPermanentId), ItemId = itemId });
                    }
                    else
                    {
                        result.Add(new ItemIdWithPermanentId { ItemResult = Result.Unknown, ItemId = itemId });
                    }
                }
                catch (ProviderException e)
                {
                    // Only authentication errors become a per-item NotLoggedIn; any other provider
                    // error ends the whole loop.
                    if (e.IsAuthenticationError)
                    {
                        result.Add(new ItemIdWithPermanentId { ItemResult = Result.NotLoggedIn, ItemId = itemId });
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (ExpectedException e)
                {
                    throw HandleExpectedException(e);
                }
            }

            return result;
        }

        private IEnumerable<ItemIdWithPermanentId> GetPermanentIds(IMountedDrive drive, IEnumerable<ItemId> itemIds)
        {
            // Produces one result per path key, in key order; ids that map to the same path yield
            // a single entry.
            var fileSystemPathToItemIds = ConvertIdsToPaths(drive, itemIds);
            var results = drive.GetPermanentIdsForItems(fileSystemPathToItemIds.Keys);
            var finalResults = new List<ItemIdWithPermanentId>();
            foreach (var key in fileSystemPathToItemIds.Keys)
            {
                // The path string is wrapped again to look it up in the drive's result map; a path
                // missing from that map is reported ItemNotFound with a null PermanentId.
                if (results.TryGetValue(new FileSystemPath(key), out var permanentId))
                {
                    var fullpermanentId = PermanentId.Serialize(GetLegacyPermanentIdGuidFromDriveType(drive.Settings.DriveType), permanentId);
                    finalResults.Add(new ItemIdWithPermanentId { ItemId = fileSystemPathToItemIds[key], ItemResult = Result.Success, PermanentId = fullpermanentId });
                }
                else
                {
                    finalResults.Add(new ItemIdWithPermanentId { ItemId = fileSystemPathToItemIds[key], ItemResult = Result.ItemNotFound, PermanentId = null });
                }
            }

             return finalResults;
        }
        
        /// <summary>
        /// Returns exactly one entry per input path, in input order, with the path kept as
        /// WorkspacePath.
        /// </summary>
        private static IEnumerable<ItemWithWorkspace> GetItemsByWorkspacePaths(IMountedDrive drive, IEnumerable<FileSystemPath> fileSystemPathToWorkspaceItems)
        {
            var fileSystemObjectInfosResults = drive.GetFileSystemExtendedInfos(fileSystemPathToWorkspaceItems);
            var items = new List<ItemWithWorkspace>();
            foreach (var fileSystemObject in fileSystemPathToWorkspaceItems)
            {
                // The drive's own info is preferred. When it has none, a file or directory that
                // exists on disk is still described from the local FileInfo or DirectoryInfo and
                // reported Success.
                if (fileSystemObjectInfosResults.TryGetValue(fileSystemObject, out var fileSystemObjectInfo))
                {
                    var item = new ItemWithWorkspace(Result.Success, fileSystemObject, fileSystemObjectInfo.ToVtipItem(drive));
                    items.Add(item);
                }
                else if (File.Exists(fileSystemObject))
                {
                    var item = new ItemWithWorkspace(Result.Success, fileSystemObject, new FileInfo(fileSystemObject).ToVtipItem(drive));
                    items.Add(item);
                }
                else if (System.IO.Directory.Exists(fileSystemObject))
                {
                    var item = new ItemWithWorkspace(Result.Success, fileSystemObject, new DirectoryInfo(fileSystemObject).ToVtipItem(drive));
                    items.Add(item);
                }
                else
                {
                    // A missing path is ItemNotFound if it lies under this drive's workspace and
                    // DriveNotFound otherwise.
                    var workspacePath = drive.GetWorkspaceLocation();
                    if (Autodesk.Common.IO.Directory.IsDescendentOf(fileSystemObject, workspacePath, true))
                        items.Add(new ItemWithWorkspace(Result.ItemNotFound, fileSystemObject, null));
                    else
                        items.Add(new ItemWithWorkspace(Result.DriveNotFound, fileSystemObject, null));
                }
            }
            
            return items;
        }
        public IEnumerable<ItemWithWorkspace> GetItemsByWorkspacePaths(ExecutionContext executionContext, string[] fullPathToWorkspaceItems)
        {
            Check.IsNotNull(fullPathToWorkspaceItems, nameof(fullPathToWorkspaceItems));
            // Null throws and an empty array returns empty. Blank or whitespace-only paths are
            // then dropped; if nothing is left, the result is empty too.
            if (!fullPathToWorkspaceItems.Any()) return Array.Empty<ItemWithWorkspace>();

            var validPaths = fullPathToWorkspaceItems.Where(p => !string.IsNullOrWhiteSpace(p)).ToArray();
            if (!validPaths.Any())
                return Array.Empty<ItemWithWorkspace>();

            // Dropping blank paths changes the count, so the caller gets fewer results than paths;
            // the warning records this.
            if (validPaths.Length != fullPathToWorkspaceItems.Length)
                _logger?.Log(LogType.Warning, "GetItemsByWorkspacePaths called with one or more empty paths, continuing with valid paths...");

            return ExecuteAndHandleExceptions<IEnumerable<ItemWithWorkspace>>(() =>
            {
                var fileSystemPathToWorkspaceItems = validPaths.ToFileSystemPaths();
                // Keyed case-insensitively by path, so paths differing only in case share one
                // result.
                var results = new Dictionary<string, ItemWithWorkspace>(StringComparer.OrdinalIgnoreCase);

                // If any path belongs to a mounted drive, the whole batch goes to that drive;
                // paths outside its workspace then come back DriveNotFound unless they exist on
                // disk.
                var drive = _driveSelector.FindDriveForAny(fileSystemPathToWorkspaceItems);
                if (drive != null)
                    return GetItemsByWorkspacePaths(drive, fileSystemPathToWorkspaceItems);

                // Divide paths into providers
                var grouped = new Dictionary<ICoreProvider, List<string>>();
                foreach (var path in fileSystemPathToWorkspaceItems)
                {
                    // Each path is split into its provider and relative path. A path with no
                    // provider gets DriveNotMountedInFinder or DriveNotFound at once and is left
                    // out of the provider queries.
                    var dataSourceAndRelativePath = m_dataSourceManager.ProviderAndRelativePathByFullPathToWorkspaceItem(path);
                    if (dataSourceAndRelativePath == null)
                    {
                        var status = m_dataSourceManager.IsUnmountedWorkspacePath(path) ? Result.DriveNotMountedInFinder : Result.DriveNotFound;
                        var newItem = new ItemWithWorkspace(status, path, null);
                        results[path] = newItem;
                        continue;
                    }

                    var (ds, relativePath) = dataSourceAndRelativePath;
                    // Gathers the relative paths per provider so each provider is queried once.
                    grouped.AddToValueCollection(ds, relativePath.Value);
                }

                // Process each provider
                foreach (var (provider, innerPaths) in grouped)
                {
                    try
                    {
                        // Each provider is asked for all of its relative paths together; a null
                        // answer adds nothing, and those paths end up ItemNotFound in the final
                        // loop.
                        var innerResults = provider.GetItemsByPaths(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), innerPaths.ToArray());
                        if (innerResults != null)
                        {
                            // Successes are keyed by a shell path rebuilt from each returned
                            // item's relative path, not by the input string. ToArray converts all
                            // items before the projection runs.
                            var itemsWithWorkspaces = ShellItemsFromCoreItems(provider, innerResults.Values).ToArray().Select(i => new ItemWithWorkspace(Result.Success, ShellPathFromProviderRelativePath(provider, i.Item1.RelativePath!), i.Item1));
                            itemsWithWorkspaces.ForEach(i => results[i.WorkspacePath] = i);
                        }
                    }
                    catch (ProviderException ex)
                    {
                        if (ex.IsAuthenticationError)
                        {
                            // On an authentication failure every path sent to this provider is
                            // marked NotLoggedIn under its rebuilt shell path; other provider
                            // errors abort the whole batch.
                            innerPaths.Select(i => new ItemWithWorkspace(Result.NotLoggedIn, ShellPathFromProviderRelativePath(provider, i), null)).ForEach(i => results[i.WorkspacePath] = i);
                        }
                        else
                        {
                            throw;
                        }
                    }
                    catch (ExpectedException e)
                    {
                        throw HandleExpectedException(e);
                    }
                }

                // Any requested path still without an entry is recorded as ItemNotFound, so every
                // valid input path appears in the result.
                foreach (var path in fileSystemPathToWorkspaceItems)
                {
                    if (!results.ContainsKey(path))
                    {
                        results[path] = new ItemWithWorkspace(Result.ItemNotFound, path, null);
                    }
                }

                // IMPORTANT: don't filter out the "NotFound" paths, because the client needs to know which paths were not found! (don't use results.Values.Where(v => v.ItemResult == Result.Success))
                return new ReadOnlyCollection<ItemWithWorkspace>(results.Values.ToArray());
            });
        }
    }
}
