/*
 * Adds files from the workspace to a destination provider as phase 2 of a drag-and-drop, using one
 * of three transfer strategies. It turns provider results into service command results that drive
 * shell notifications. It resolves shell ItemIds into CoreItems by checking CoreItemCache first
 * and asking the owning provider, found through m_dataSourceManager, on a miss. It also maps ids
 * to mounted drives and file-system paths, and converts exceptions into fault objects for the
 * service boundary. ReloadItemInCache is the one member here that removes and rewrites entries in
 * the shared CoreItemCache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Autodesk.Extensions.OpenTracing;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddIns.Host.Maf;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.Server.Core.Utils;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using V1500 = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using LogType = Autodesk.Common.Logging.LogType;
using RelativePath = Autodesk.Common.IO.RelativePath;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    sealed partial class DesktopConnectorService : IDesktopConnectorServiceInternal, IDesktopConnectorService
    {
        /// <summary>
        /// Resolves the workspace paths to items in one bulk call and transfers them with the
        /// chosen strategy inside a performance trace scope. It then converts the provider result
        /// and sends shell notifications for it. When no path resolves, or the transfer reports
        /// Cancelled, the method returns early: no completion tags are recorded and no
        /// notifications are sent.
        /// </summary>
        private void AddFilesToMelvitiaFromExplorerPhase2Impl(CoreExecutionContext coreExecutionContext, ICoreProvider destinationProvider, string relativePathOfDestinationContainer, IEnumerable<string> relativePathOfWorkspaceItems, AddFilesToMelvitiaFromExplorerPhase2Strategy addFilesStrategy)
        {
            // Bulk request providers to map paths to uploaded files.
            var workspaceItems = destinationProvider.Workspace.GetItemsByPaths(coreExecutionContext, relativePathOfWorkspaceItems);

            // An empty lookup ends the call before a command context or trace scope is created.
            if (!workspaceItems.Values.Any())
            {
                return;
            }

            // The context carries no selected items and allows GUI commands; only the
            // SendAllDeprecated branch passes it on.
            var commandContext = new CoreCommandContext(Array.Empty<CoreItem>(), null, coreExecutionContext.ParentWindowHandle, null, allowGuiCommands: true, isSave: false);

            // Both results are declared outside the using block so they can be read after the
            // trace scope has been disposed.
            CoreCommandResult result;
            CommandResult commandResult;

            // The scope times the whole transfer; the tags below must be added before it is
            // disposed at the end of the block.
            using (var traceScope = new MultiSourcePerformanceLog(destinationProvider.Facilities.OpenTracer, coreExecutionContext.Logger, "Add Files via Drag and Drop: Phase 2", Tags.PerformanceReport))
            {
                try
                {
                    // Any strategy value other than the three handled here throws
                    // InvalidOperationException, which the catch below tags and rethrows.
                    if (addFilesStrategy == AddFilesToMelvitiaFromExplorerPhase2Strategy.SendAllDeprecated)
                    {
                        // The notifier is bound to the primary provider behind the destination,
                        // not to the destination itself.
                        IShellNotifier shellNotifier = new ShellNotifier(this, CoreProvider.GetPrimaryProvider(destinationProvider));

                        result = SendFilesFromWorkspaceToPrimaryProvider(
                            coreExecutionContext,
                            destinationProvider,
                            relativePathOfDestinationContainer,
                            workspaceItems.Values,
                            commandContext,
                            shellNotifier);
                    }
                    else if (addFilesStrategy == AddFilesToMelvitiaFromExplorerPhase2Strategy.SyncDeprecated)
                    {
                        // Sync forces the top-level items to upload, while UploadFromWorkspace
                        // below does not; both run through CoreSyncHelperTransferHelper.
                        result = SyncFilesWithPrimaryProvider(coreExecutionContext, destinationProvider, workspaceItems.Values);
                    }
                    else if (addFilesStrategy == AddFilesToMelvitiaFromExplorerPhase2Strategy.UploadFromWorkspace)
                    {
                        result = UploadFromWorkspace(coreExecutionContext, destinationProvider, workspaceItems.Values);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Unexpected {0}: {1}", nameof(AddFilesToMelvitiaFromExplorerPhase2Strategy), addFilesStrategy));
                    }

                    // Returning here leaves the using block, so the scope is still disposed but
                    // carries no WorkflowCompleted tag, and the notification step after the block
                    // is skipped.
                    if (result.Status == V1500.CommandStatus.Cancelled)
                    {
                        return;
                    }

                    traceScope.PerformanceLog?.AddCustomProperties(new[]
                    {
                        KeyValuePairUtils.CreateStringPair("AdpReport", LoggingReports.AddFilesPhase2.AdpProperties),
                        KeyValuePairUtils.CreateStringPair("FileNames", relativePathOfWorkspaceItems),
                    });

                    // NumberOfTransferredFiles is derived as total minus skipped, so 10 files with
                    // 3 skipped gives 7. NumberOfInitialFiles counts the requested paths rather
                    // than the result statistics.
                    traceScope
                        ?.TagWith("WorkflowCompleted", true)
                        .TagWith("TotalNumberOfFiles", result.Statistics.TotalNumberOfFiles)
                        .TagWith("TotalNumberOfBytesToTransfer", result.Statistics.TotalNumberOfBytesToTransfer)
                        .TagWith("NumberOfLevels", result.Statistics.TotalNumberOfLevels)
                        .TagWith("NumberOfSkippedFiles", result.Statistics.TotalNumberOfSkippedFiles)
                        .TagWith("NameOfTargetConnector", destinationProvider.Name)
                        .TagWith("NumberOfTransferredFiles", result.Statistics.TotalNumberOfFiles - result.Statistics.TotalNumberOfSkippedFiles)
                        .TagWith("NumberOfInitialFiles", relativePathOfWorkspaceItems.Count())
                        .TagWith("AddFilesStrategy", addFilesStrategy.ToString())
                        .TagWith("ContextId", coreExecutionContext.ExecutionId);
                }
                catch (Exception ex)
                {
                    // The exception is tagged on the tracer, and the bare throw rethrows it with
                    // its original stack trace.
                    traceScope.OpenTracer?.IgnoreAndTag(ex);
                    throw;
                }
            }

            // Every branch that reaches this point has assigned result, because the last branch
            // throws instead.
            commandResult = ProviderResultToCommandResult(destinationProvider, result);

            SendNotificationsFromCommandResults(commandResult, containerItem: null, destinationProvider);
        }

        /// <summary>
        /// Creates the empty folders on the destination provider and sends notifications for the
        /// outcome. A null provider result becomes an empty CommandResult, so notifications are
        /// still sent with nothing in them.
        /// </summary>
        public void AddEmptyFoldersPhase2(CoreExecutionContext coreExecutionContext, ICoreProvider destinationProvider, IEnumerable<string> relativePathOfEmptyFoldersToCopy)
        {
            CoreCommandResult? providerResult = destinationProvider.CreateEmptyFolders(coreExecutionContext, relativePathOfEmptyFoldersToCopy);
            CommandResult commandResult = providerResult != null ? ProviderResultToCommandResult(destinationProvider, providerResult) : new CommandResult();

            SendNotificationsFromCommandResults(commandResult, null, destinationProvider);
        }

        /// <summary>
        /// Blocks the caller until the data source manager finishes its asynchronous shutdown; the
        /// performance log is created only when a logger exists.
        /// </summary>
        public void Shutdown(bool sessionEnding)
        {
            using (_logger?.CreatePerformanceLog(LogType.Operation, tags: null, customProperties: null, "Shutdown"))
            {
                m_dataSourceManager.ShutdownAsync(sessionEnding).WaitSynchronously();
            }
        }

        /// <summary>
        /// Unwraps only the first inner exception of each AggregateException, recursively. An
        /// AggregateException wrapping another AggregateException that wraps an
        /// OperationCanceledException returns true. If the cancellation is the second of two inner
        /// exceptions, it returns false.
        /// </summary>
        internal static bool IsOperationCanceledException(Exception ex)
        {
            return ex is OperationCanceledException ||
                ex is AggregateException &&
                ((AggregateException)ex).InnerException != null &&
                IsOperationCanceledException(((AggregateException)ex).InnerException);
        }

        /// <summary>
        /// Collects the file extensions of the items and asks the destination for the matching
        /// project file, syncing that file. It stores the result in the send options and then sends
        /// the items from the workspace to the destination with on-demand progress.
        /// </summary>
        internal static CoreCommandResult SendFilesFromWorkspaceToPrimaryProvider(CoreExecutionContext executionContext, ICoreProvider destinationProvider, string relativePathOfDestinationContainer, IEnumerable<CoreItem> items, CoreCommandContext context, IShellNotifier shellNotifier)
        {
            Check.IsNotNull(items, "items");

            var options = new CoreSendToOptions()
            {
                OnDemandProgress = true,
                ShellNotifier = shellNotifier
            };

            // Gets the extension of each file that is being uploaded. This list allows for specifying only
            // whether inventor project files are in the list, since no need to care about exact extensions.
            var extensionsOfUploadedFiles = new List<string>();
            // Each item contributes one entry, so duplicates are kept; for example "a/b.ipj"
            // contributes ".ipj".
            extensionsOfUploadedFiles.AddRange(items.Select(i => System.IO.Path.GetExtension(i.RelativePath)));
            // The extensions are passed as an immutable snapshot, so the provider cannot change
            // the list.
            var inventorProjectFile = destinationProvider.GetInventorProjectFile(executionContext, new RelativePath(relativePathOfDestinationContainer), extensionsOfUploadedFiles.ToImmutableList(),
                syncProjectFile: true);
            options.InventorProjectFile = inventorProjectFile;

            return destinationProvider.Workspace.SendToProvider(executionContext, context, destinationProvider, items, options);
        }

        internal static CoreSyncResult SyncFilesWithPrimaryProvider(CoreExecutionContext executionContext, ICoreProvider destinationProvider, IEnumerable<CoreItem> items)
            => CoreSyncHelperTransferHelper(executionContext, destinationProvider, items, forceUploadOfTopLevelItems: true, coreSyncHelperFunc: CoreProvider.CoreSyncHelper.Sync);

        /// <summary>
        /// Moves the files from <paramref name="items"/> to <paramref name="destinationProvider"/>.
        /// As opposed to a full sync, this only uploads the files from the Workspace to the <paramref name="destinationProvider"/>.
        /// This does not check the <paramref name="destinationProvider"/> for newer file versions, nor does it update the Workspace data or sync statuses.
        /// </summary>
        internal static CoreSyncResult UploadFromWorkspace(CoreExecutionContext executionContext, ICoreProvider destinationProvider, IEnumerable<CoreItem> items)
            => CoreSyncHelperTransferHelper(executionContext, destinationProvider, items, forceUploadOfTopLevelItems: false, coreSyncHelperFunc: CoreProvider.CoreSyncHelper.UploadFromWorkspace);

        /// <summary>
        /// Maps each item's MainItem to a destination-relative path with a fresh SendToMappings,
        /// then looks those paths up on the destination. It runs the supplied sync function as a
        /// FullSync with on-demand progress, passing the workspace as the second provider. Only
        /// items that already exist on the destination reach the function.
        /// </summary>
        private static CoreSyncResult CoreSyncHelperTransferHelper(
            CoreExecutionContext executionContext,
            ICoreProvider destinationProvider,
            IEnumerable<CoreItem> items,
            bool forceUploadOfTopLevelItems,
            Func<CoreExecutionContext, ICoreProvider, ICoreProvider, IEnumerable<CoreItem>, CoreProvider.SyncType, ProgressStyle, bool, CoreSyncResult> coreSyncHelperFunc)
        {
            // Determine the remote file paths from which we want to retrieve items  
            var mappings = new SendToMappings();
            // This projection is deferred, so the mapping runs when GetItemsByPaths enumerates it.
            var destinationRelativePaths = items.Select(i => mappings.GetDestinationRelativePath(i.MainItem));

            // Retrieve corresponding CoreItems on the destination provider
            var destinationMatchingItems = destinationProvider.GetItemsByPaths(executionContext, destinationRelativePaths);
            // When nothing matches on the destination, the helper reports Success with no changes
            // instead of calling the sync function.
            if (!destinationMatchingItems.Values.Any())
            {
                return new CoreSyncResult(new CoreCommandResult(V1500.CommandStatus.Success));
            }

            // Perform the sync
            return coreSyncHelperFunc(
                executionContext,
                destinationProvider,
                destinationProvider.Workspace,
                destinationMatchingItems.Values,
                CoreProvider.SyncType.FullSync,
                ProgressStyle.OnDemand,
                forceUploadOfTopLevelItems);
        }

        /// <summary>
        /// Fetches the requested properties for the items from the provider identified by
        /// dataSourceInstanceId and copies them into a PropertyValues keyed by that id and each
        /// item's id. A null settings object gives a thumbnail size of 48.
        /// </summary>
        private PropertyValues GetProviderProperties(CoreExecutionContext context, Guid dataSourceInstanceId, CoreItem[] items, string[] propertyDefinitionIds, PropertySettings settings)
        {
            var provider = m_dataSourceManager.ProviderById(dataSourceInstanceId);

            var getPropertySettings = new GetPropertySettings() { ThumbnailSize = settings == null ? 48 : settings.ThumbnailSize };

            // Each property definition id string is wrapped in an Identifier, in the same order as
            // the input.
            var identifiedPropertyDefinitionIds = propertyDefinitionIds.Select(p => new { ID = p, remoteArg = new Identifier(p) })
                                                                       .Select(a => a.remoteArg)
                                                                       .ToArray();
            var providerResult = new PropertyValues();
            var result = provider.GetPropertiesForItems(context, items, identifiedPropertyDefinitionIds, getPropertySettings, _propertyHelper);
            // If the provider returns no ItemProperties, the result is an empty PropertyValues.
            if (result.ItemProperties != null)
            {
                foreach (var property in result.ItemProperties)
                {
                    // The item id must hold a string here; the cast throws InvalidCastException
                    // otherwise.
                    var key = (string)property.ItemId;

                    // Thumbnail values arrive as raw bytes and are wrapped as a PNG ImageInfo
                    // keyed by the item id; every other value is passed through as is.
                    var value = property.PropertyDefinitionId == "Thumbnail" ? new ImageInfo(key, (byte[])property.Value, ImageFormat.Png) : property.Value;
                    providerResult.AddValue(dataSourceInstanceId, key, property.PropertyDefinitionId, value, property.DisplayValue);
                }
            }

            return providerResult;
        }

        /// <summary>
        /// Converts each workspace item into its primary provider counterpart before turning it
        /// into a shell item, so notifications refer to primary provider items. A null item list
        /// passes through the null-conditional as null, and ProviderItemsToServiceItems turns it
        /// into an empty array.
        /// </summary>
        private static CommandResult WorkspaceProviderResultToCommandResult(ICoreProvider primaryProvider, CoreCommandResult providerResult)
        {
            var workspaceToPrimaryItemConverter = new WorkspaceItemsToPrimaryProviderItemsConverter(primaryProvider);

            return ProviderResultToCommandResult(
                primaryProvider,
                providerResult,
                (provider, coreItems) =>
                {
                    var convertedItems = coreItems?.Select(ci => workspaceToPrimaryItemConverter.Convert(ci));
                    return ProviderItemsToServiceItems(provider, convertedItems);
                });
        }

        private static CommandResult ProviderResultToCommandResult(ICoreProvider provider, CoreCommandResult providerResult)
            => ProviderResultToCommandResult(provider, providerResult, ProviderItemsToServiceItems);

        /// <summary>
        /// Runs the same converter over the created, deleted, updated and refresh lists and copies
        /// the two reload flags unchanged.
        /// </summary>
        private static CommandResult ProviderResultToCommandResult(ICoreProvider provider, CoreCommandResult providerResult, Func<ICoreProvider, IEnumerable<CoreItem>, Item[]> itemConverterFunc)
        {
            return new CommandResult()
            {
                IsFullReloadRequired = providerResult.FullReload,
                ItemsCreated = itemConverterFunc(provider, providerResult.Created),
                ItemsDeleted = itemConverterFunc(provider, providerResult.Deleted),
                ItemsUpdated = itemConverterFunc(provider, providerResult.Updated),
                ItemsRequiringRefresh = itemConverterFunc(provider, providerResult.RefreshFolderContents),
                RefreshItemsRecursively = providerResult.RefreshFolderContentsRecursively
            };
        }

        /// <summary>
        /// Returning an empty array for null keeps every CommandResult item list non-null when this
        /// converter is used.
        /// </summary>
        private static Item[] ProviderItemsToServiceItems(ICoreProvider provider, IEnumerable<CoreItem> coreItems)
        {
            if (coreItems is null)
            {
                return Array.Empty<Item>();
            }

            return coreItems.Select(ci => ShellItemFromCoreItem(provider, ci)).ToArray();
        }

        /// <summary>
        /// Builds the service command tree recursively, carrying over the enabled and group-start
        /// flags at each level.
        /// </summary>
        Command CoreProviderCommandToWcfCommand(V1500.Command command)
        {
            // Commands with null or empty ChildCommands get an empty sequence; the recursive
            // Select is deferred until the child sequence is enumerated.
            var childCommands = Array.Empty<Command>().AsEnumerable();
            if (command.ChildCommands != null && command.ChildCommands.Any())
            {
                childCommands = command.ChildCommands.Select(CoreProviderCommandToWcfCommand);
            }

            return new Command(command, childCommands)
            {
                IsEnabled = command.IsEnabled,
                IsBeginningOfGroup = command.IsBeginningOfGroup
            };
        }

        /// <summary>
        /// Groups the resolved items by their DataSourceId, keeping the order in which
        /// CoreItemsFromIds returned them within each group. A null resolution result yields an
        /// empty dictionary.
        /// </summary>
        private Dictionary<Guid, List<CoreItem>> ConvertIdsIntoItemsBucketedByDataSource(CoreExecutionContext executionContext, IEnumerable<ItemId> ids)
        {
            var groupedItems = new Dictionary<Guid, List<CoreItem>>();

            foreach (var coreItem in CoreItemsFromIds(executionContext, ids).EmptyIfNull())
            {
                groupedItems.AddToValueCollection(coreItem.DataSourceId, coreItem);
            }

            return groupedItems;
        }

        /// <summary>
        /// Returns core items for the IDs using information cached from the shell's delivery of the item list.
        /// </summary>
        public IEnumerable<CoreItem> CoreItemsFromIds(ExecutionContext executionContext, IEnumerable<ItemId> ids)
            => CoreItemsFromIds(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), ids);

        /// <summary>
        /// Resolves the ids in two passes. Cache hits are added to the result at once; misses are
        /// grouped by data source and fetched with one bulk path lookup per provider. Fetched items
        /// therefore follow all cache hits, so the output order can differ from the input order.
        /// Blank ids are skipped.
        /// </summary>
        private IEnumerable<CoreItem> CoreItemsFromIds(CoreExecutionContext executionContext, IEnumerable<ItemId> ids)
        {
            if (ids == null)
            {
                throw new ArgumentNullException(nameof(ids));
            }

            var result = new List<CoreItem>();
            var itemIdsGroups = new Dictionary<Guid, List<ShellIntegration.MelvitiaId>>();
            foreach (var entry in ids.Select(id => id.Data).Where(id => string.IsNullOrWhiteSpace(id) == false))
            {
                var id = MelvitiaId.Deserialize(entry);
                // A cache entry wraps the item together with its pidls; only the item is returned.
                CoreItemWithPidl item = CoreItemCache.Get(id);
                if (item != null)
                {
                    result.Add(item.Item);
                }
                else
                {
                    // Misses are bucketed by data source so that each provider is queried once.
                    itemIdsGroups.AddToValueCollection(id.DataSourceId, id);
                }
            }

            if (itemIdsGroups.Any())
            {
                foreach (var group in itemIdsGroups)
                {
                    var provider = m_dataSourceManager.ProviderById(group.Key);
                    foreach (var id in group.Value)
                    {
                        // Each cache miss is logged individually before the bulk request for its
                        // group.
                        _logger?.Log(LogType.Info, "CoreItemsFromIds cache in {ProviderName} for {RelativePath}", provider.Name, id.RelativePath);
                    }

                    // Paths that the provider cannot resolve add nothing, so the result can hold
                    // fewer items than the ids requested.
                    var items = provider.GetItemsByPaths(executionContext, group.Value.Select(i => i.RelativePath));
                    result.AddRange(items.Values);
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the given ItemId into a CoreItem or else throws an exception
        /// </summary>
        /// <param name="executionContext"> Contains a reference to the provider's parent window.  Used if your data source needs to show dialogs or popup windows for user input.</param>
        /// <param name="id">ItemId for the DesktopConnector service provider</param>
        /// <param name="callerName">This is added by the compiler so that we know what called us.</param>
        public CoreItem CoreItemFromIdOrThrow(ExecutionContext executionContext, ItemId id, [System.Runtime.CompilerServices.CallerMemberName] string callerName = "")
            => CoreItemFromIdOrThrow(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), id, callerName);

        /// <summary>
        /// Converts the given ItemId into a CoreItem or else throws an exception
        /// </summary>
        /// <param name="executionContext"> Contains a reference to the provider's parent window.  Used if your data source needs to show dialogs or popup windows for user input.</param>
        /// <param name="id">ItemId for the DesktopConnector service provider</param>
        /// <param name="callerName">This is added by the compiler so that we know what called us.</param>
        public CoreItem CoreItemFromIdOrThrow(CoreExecutionContext executionContext, ItemId id, [System.Runtime.CompilerServices.CallerMemberName] string callerName = "")
        {
            // The caller name is passed to GetNonNullOrThrow so that the failure identifies which
            // member asked for the item.
            var coreItemFromId = CoreItemFromId(executionContext, id);
            return coreItemFromId.GetNonNullOrThrow("coreItemFromId", callerName);
        }

        /// <summary>
        /// Converts the given ItemId into a CoreItem
        /// </summary>
        /// <param name="executionContext"> Contains a reference to the provider's parent window.  Used if your data source needs to show dialogs or popup windows for user input.</param>
        /// <param name="id">ItemId for the DesktopConnector service provider</param>
        /// <returns>The CoreItem (Core's data model)</returns>
        public CoreItem? CoreItemFromId(ExecutionContext executionContext, ItemId id)
            => CoreItemFromId(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), id);

        /// <summary>
        /// Converts the given ItemId into a CoreItem
        /// </summary>
        /// <param name="executionContext"> Contains a reference to the provider's parent window.  Used if your data source needs to show dialogs or popup windows for user input.</param>
        /// <param name="id">ItemId for the DesktopConnector service provider</param>
        /// <returns>The CoreItem (Core's data model)</returns>
        public CoreItem? CoreItemFromId(CoreExecutionContext executionContext, ItemId id)
        {
            // A null id throws, but an id with blank Data is treated as no item and returns null.
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            if (string.IsNullOrWhiteSpace(id.Data))
            {
                return null;
            }

            // A cache hit is returned without calling any provider.
            var cid = id.ToMelvitiaId();
            var item = CoreItemCache.Get(cid);
            if (item == null)
            {
                var provider = m_dataSourceManager.ProviderById(cid.DataSourceId);

                // An empty relative path stands for the provider's root.
                if (string.IsNullOrEmpty(cid.RelativePath))
                {
                    // Root lookups skip the provider path query entirely.
                    item = new CoreItemWithPidl(provider.Root);
                }
                else
                {
                    // Only a single exact match is accepted; zero or several results leave item
                    // null. The wrapper created here is not stored in CoreItemCache.
                    var items = provider.GetItemsByPaths(executionContext, cid.RelativePath.IntoList());
                    if (items != null && items.Count() == 1)
                    {
                        item = new CoreItemWithPidl(items.First().Value);
                    }
                }
            }

            return item?.Item;
        }

        /// <summary>
        /// Maps each id to its path under the drive's workspace location. ToDictionary throws
        /// ArgumentException if two ids map to the same path.
        /// </summary>
        static Dictionary<FileSystemPath, ItemId> ConvertIdsToPaths(IMountedDrive drive, IEnumerable<ItemId> itemIds)
        {
            var workspaceLocation = drive.GetWorkspaceLocation();

            // Map ids to their paths
            return itemIds.ToDictionary(id => id.ToFileSystemPath(workspaceLocation), id => id);
        }

        /// <summary>
        /// The drive is located by the data source instance id embedded in the serialized id; null
        /// means no mounted drive matches.
        /// </summary>
        internal IMountedDrive? GetDriveFromId(ItemId id)
        {
            var melvitiaId = id.ToMelvitiaId();
            return _driveSelector.FindDriveByInstanceId(melvitiaId.DataSourceId);
        }

        /// <summary>
        /// Only the first id selects the drive, and the remaining ids are not checked; an empty
        /// sequence returns null.
        /// </summary>
        internal IMountedDrive? GetDriveFromId(IEnumerable<ItemId> ids)
        {
            if (!ids.Any())
            {
                return null;
            }

            return GetDriveFromId(ids.First());
        }

        /// <summary>
        /// Writes an operation log entry tagged for API backward compatibility, naming the skipped
        /// operation and the drive's settings name.
        /// </summary>
        void LogApiCompatibilityMessage(IMountedDrive drive, string operationName)
        {
            _logger?.Log(LogType.Operation, Tags.ApiBackwardCompatibility, (IEnumerable<KeyValuePair<string, string>>)null, "API backward compatibilty skipping {Operation} operation for DC 2.0 drive {Drive}", operationName, drive!.Settings.Name);
        }

        /// <summary>
        /// Reloads the metadata for the given item in the DC cache
        /// </summary>
        /// <param name="executionContext"> Contains a reference to the provider's parent window.  Used if your data source needs to show dialogs or popup windows for user input.</param>
        /// <param name="existingCoreItem">The Core Item metadata that already exists.</param>
        internal CoreItem ReloadItemInCache(CoreExecutionContext executionContext, CoreItem existingCoreItem)
        {
            // Builds the cache key from the existing item and reads the old entry so its pidls can
            // be kept. It then removes the entry, which forces CoreItemFromId to query the
            // provider instead of returning the stale item. Finally, it registers the fresh item
            // under each old pidl.
            var id = new MelvitiaId(existingCoreItem);
            var cid = new ItemId(id);
            var oldResult = CoreItemCache.Get(id);
            // Removal must come before the lookup below; otherwise the cache hit would return the
            // old item unchanged.
            CoreItemCache.Remove(id);
            var newResult = CoreItemFromId(executionContext, cid);
            if (oldResult is not null && oldResult.Pidls is not null)
            {
                foreach (var key in oldResult.Pidls)
                {
                    CoreItemCache.Set(newResult, key);
                }
            }

            return newResult;
        }

        /// <summary>
        /// Builds a provider fault from the exception text and provider name, and adds the expected
        /// error code and source when the exception is an ExpectedProviderException.
        /// </summary>
        static ProviderFault ProviderFaultFromException(ProviderException ex)
        {
            var result = new ProviderFault
            {
                Details = ex.ToString(),
                Provider = ex.ProviderName,
                Reason = ex.Message
            };

            // For authentication failures the raw provider message and the full exception are
            // replaced with the localized text.
            if (ex.IsAuthenticationError)
            {
                // Both Reason and Details take the localized authentication message, so the raw
                // exception text is not included in the fault.
                result.Reason = Properties.Resources.AuthenticationFailedErrorMessage;
                result.Details = result.Reason;
            }

            if (ex is ExpectedProviderException expected)
            {
                result.ExpectedErrorCode = expected.ErrorCode;
                result.ExpectedErrorSource = expected.ErrorSource;
            }

            return result;
        }

        /// <summary>
        /// Expected exceptions not tied to a provider get an empty provider name, while their code,
        /// source and text are kept.
        /// </summary>
        static ProviderFault ProviderFaultFromException(ExpectedException ex)
        {
            return new ProviderFault
            {
                Details = ex.ToString(),
                Provider = string.Empty,
                Reason = ex.Message,
                ExpectedErrorCode = ex.ErrorCode,
                ExpectedErrorSource = ex.ErrorSource
            };
        }

        /// <summary>
        /// The fault's Details text also serves as the reason of the FaultException.
        /// </summary>
        static System.ServiceModel.FaultException<MelvitiaFault> CreateMelvitiaFaultExceptionFromException(Exception ex)
        {
            var fault = MelvitiaFaultFromException(ex);
            return new System.ServiceModel.FaultException<MelvitiaFault>(fault, fault.Details);
        }

        static MelvitiaFault MelvitiaFaultFromException(Exception ex)
            => MelvitiaFaultFromException(ex, errorFormatString: null);

        /// <summary>
        /// Without a format string, Details is the full exception text. With one, the exception
        /// text fills its {0} placeholder, so "Copy failed: {0}" yields "Copy failed: " followed by
        /// the exception text. Any IExpectedException also supplies its error code and source.
        /// </summary>
        static MelvitiaFault MelvitiaFaultFromException(Exception ex, string errorFormatString)
        {
            var fault = new MelvitiaFault();
            if (string.IsNullOrEmpty(errorFormatString))
            {
                fault.Details = ex.ToString();
            }
            else
            {
                fault.Details = string.Format(System.Globalization.CultureInfo.CurrentCulture, errorFormatString, ex.ToString());
            }

            if (ex is IExpectedException expected)
            {
                fault.ExpectedErrorCode = expected.ErrorCode;
                fault.ExpectedErrorSource = expected.ErrorSource;
            }

            return fault;
        }
    }
}
