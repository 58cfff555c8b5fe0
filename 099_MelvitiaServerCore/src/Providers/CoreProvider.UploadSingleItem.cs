using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Transactions;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Server.Core.Utils;
using Melvitia.Common.Utilities.ExtensionMethods;
using INamedObject = Autodesk.Common.INamedObject;
using Melvitia.Server.Core.Service;
using static System.FormattableString;
using Melvitia.VirtualFileSystem.Contracts;
using Reference = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Reference;
using RelativePath = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath;

namespace Melvitia.Server.Core.Providers
{
    // ReSharper disable once InconsistentNaming
    internal sealed partial class CoreProvider : ICoreProvider
    {
        internal partial class CoreUploader
        {
            /// <summary>
            /// Wraps UploadSingleItem with timing, tracing and, for workspace uploads only, start,
            /// success and failure analytics. The collections passed by ref are filled by
            /// UploadSingleItem and are shared with concurrent callers, which is why they are
            /// concurrent types. childrenForUpload is enumerated several times here, so a lazy
            /// sequence is re-evaluated on each Count().
            /// </summary>
            private static void UploadSingleItemWithAnalytics(
                CoreExecutionContext executionContext,
                ICoreProvider sourceProvider,
                ICoreProvider destinationProvider,
                Item sourceItem,
                SendToMappings mappings,
                string uploadFileName,
                ExistingItemInformation itemExistence,
                IEnumerable<ReferencedItem> childrenForUpload,
                IEnumerable<ReferencedItem> circularReferencesToUploadedItem,
                bool recycleExistingFile,
                KeyValuePair[] propertiesForUploadedFile,
                ref ConcurrentDictionary<string, Item> newItems,
                ref ConcurrentBag<CoreItem> createdForResult,
                ref ConcurrentBag<CoreItem> updatedForResult,
                ref ConcurrentBag<UploadedItem> uploadedItemMap)
            {
                // Start the stopwatch to measure the total time taken for the upload process
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                // This may be null when there is no external application. The value is passed
                // through to analytics as it is.
                var hostAppName = executionContext.ExternalApplication?.ExternalApplicationNameForLogging;
                
                // Begin performance monitoring session
                using var monitor = new MultiSourcePerformanceLog(
                    sourceProvider.Facilities.OpenTracer,
                    null,
                    "Upload Single Item",
                    Common.Utilities.Tags.PerformanceData);
                
                // Check if the upload is from a workspace provider
                var isWorkspaceUpload = IsUploadFromWorkspace(sourceProvider, destinationProvider);
                // Flags are computed before the try block so that the start, success and failure
                // analytics events all report the same set.
                var featureFlags = sourceProvider.Facilities.FeatureFlagsForOperations.GenerateFeatureFlagsForUpload(sourceProvider.Facilities.FeatureFlags);
                try
                {
                    
                    // Log the start of the upload process if it's a workspace upload
                    if (isWorkspaceUpload)
                        destinationProvider.Facilities.Analytics?.SendUploadOrDownloadAnalytic(
                            new UploadDownloadAnalyticsDto(new AnalyticsDto(
                                "FileUploadStarted",
                                uploadFileName,
                                destinationProvider.Name,
                                featureFlags,
                                hostAppName
                                ),
                                childrenForUpload.Count(),
                                sourceItem.Id));

                    // Perform the actual upload
                    UploadSingleItem(executionContext, sourceProvider, destinationProvider, sourceItem, mappings,
                        uploadFileName, itemExistence,
                        childrenForUpload: childrenForUpload,
                        circularReferencesToUploadedItem: circularReferencesToUploadedItem,
                        recycleExistingFile: recycleExistingFile,
                        propertiesForUploadedFile: propertiesForUploadedFile, newItems: ref newItems, createdForResult: ref createdForResult, updatedForResult: ref updatedForResult, uploadedItemMap: ref uploadedItemMap);
                    
                    // Stop the stopwatch after upload completes
                    stopwatch.Stop();

                    // Log the successful upload if it's a workspace upload
                    if (isWorkspaceUpload)
                        destinationProvider.Facilities.Analytics?.SendUploadOrDownloadAnalytic(
                            new UploadDownloadAnalyticsDto(new AnalyticsDto(
                                "FileUploadSuccess",
                                uploadFileName,
                                destinationProvider.Name,
                                featureFlags,
                                hostAppName,
                                stopwatch.Elapsed
                            ),
                                childrenForUpload.Count(),
                                sourceItem.Id));
                    
                    // Tag the performance monitoring session
                    var uploadedFileInfo = new FileInfo(uploadFileName);
                    // Tagging happens only on success, after the analytics call. If the file is
                    // missing, its size is reported as 0 instead of FileInfo.Length throwing.
                    monitor?
                        .TagWith("Source Connector", sourceProvider.Name)
                        .TagWith("Destination Connector", destinationProvider.Name)
                        .TagWith("HostApplicationName", executionContext.ExternalApplication?.ExternalApplicationNameForLogging)
                        .TagWith("File Extension", uploadedFileInfo.GetAnalyticsFileExtension())
                        .TagWith("Total Size of File(s) in bytes", uploadedFileInfo.Exists ? uploadedFileInfo.Length : 0)
                        .TagWith("Total Number of References", childrenForUpload != null ? childrenForUpload.Count() : 0);
                }
                catch (Exception ex)
                {
                    // The stopwatch is stopped before the failure event is built, so the reported
                    // elapsed time covers only the upload attempt and not the analytics call. The
                    // exception is then rethrown unchanged, so callers still see the original
                    // failure after it has been recorded.
                    stopwatch.Stop();
                    // Log the failed upload if it's a workspace upload
                    if (isWorkspaceUpload)
                        destinationProvider.Facilities.Analytics?.SendUploadOrDownloadAnalytic(
                            new UploadDownloadAnalyticsDto(new AnalyticsDto(
                                "FileUploadFailure",
                                uploadFileName,
                                destinationProvider.Name,
                                featureFlags,
                                hostAppName,
                                stopwatch.Elapsed,
                                ex),
                                childrenForUpload.Count(),
                                sourceItem.Id
                            ));
                    // The exception is tagged on the tracer rather than swallowed; the throw that
                    // follows keeps the original stack trace.
                    monitor?.OpenTracer
                        ?.IgnoreAndTag(ex);
                    throw;
                }
            }
            
            /// <summary>
            /// Uploads one item into the destination's parent folder, creating that folder if
            /// needed. It then reports created and updated items in the namespace the caller
            /// expects. Workspace-to-primary and primary-to-workspace flows swap namespaces, and
            /// any other pair is treated as a cross-workspace flow.
            /// </summary>
            private static Item UploadSingleItem(
                CoreExecutionContext executionContext, ICoreProvider sourceProvider,
                ICoreProvider destinationProvider, Item sourceItem, SendToMappings mappings,
                string uploadFileName, ExistingItemInformation itemExistence,
                IEnumerable<ReferencedItem> childrenForUpload,
                IEnumerable<ReferencedItem> circularReferencesToUploadedItem,
                bool recycleExistingFile,
                KeyValuePair[] propertiesForUploadedFile,
                ref ConcurrentDictionary<string, Item> newItems,
                ref ConcurrentBag<CoreItem> createdForResult,
                ref ConcurrentBag<CoreItem> updatedForResult,
                ref ConcurrentBag<UploadedItem> uploadedItemMap)
            {
                // A null mapping set falls back to an empty SendToMappings, so the destination
                // path is derived from the source item alone.
                if (mappings == null)
                {
                    mappings = new SendToMappings();
                }

                // this is the path, mapped, where the parent folder will either already exist or be created
                var destinationItemRelativePath = mappings.GetDestinationRelativePath(sourceItem);
                // determine what to do about client-to-client flows here (e.g. inventor to autocad)
                var isDestinationWorkspaceSource = destinationProvider.WorkspaceFor == sourceProvider;
                var isDestinationPrimarySource = destinationProvider == sourceProvider.WorkspaceFor;
                // True only when neither provider is the other's workspace, for example between
                // two client workspaces.
                var isCrossWorkspaceFlow = !isDestinationWorkspaceSource && !isDestinationPrimarySource;
                // get the components of the path to the parent folder (minus the file/folder name itself) and convert to relative path objects
                var destinationParentFolder = new Autodesk.Common.IO.RelativePath(destinationItemRelativePath).GetParentFolder().Value;

                // check if the destination is the workspace for the source provider
                if (IsDestinationWorkspaceForSourceProvider(sourceProvider, destinationProvider))
                {
                    // update execution context to signal delete file to recycle bin/overwrite properties seeded during download
                    var existsInSource = true;
                    if (!sourceItem.IsAddressable)
                    {
                        // A non-addressable item may still exist at its path in the source.
                        // WriteCFile is set only when the path lookup finds something; a null
                        // result counts as not found.
                        var itemsBySourceItemPath = sourceProvider.GetItemsByPaths(executionContext,
                            new[] { new RelativePath(sourceItem.RelativePath) });
                        existsInSource = (itemsBySourceItemPath?.Any() ?? false);
                    }

                    var clonedContextProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                    if (existsInSource)
                    {
                        clonedContextProperties.Add("WriteCFile", bool.TrueString);
                    }

                    if (recycleExistingFile)
                    {
                        clonedContextProperties.Add("SendFileToRecycleBin", bool.TrueString);
                    }

                    // The context is cloned only when at least one flag applies, so the caller's
                    // context is never modified and is reused when there is nothing to add.
                    if (clonedContextProperties.Any())
                    {
                        executionContext = executionContext.Clone(clonedContextProperties);
                    }
                }

                // This runs with the possibly cloned context, so the recycle and WriteCFile flags
                // also apply to folder creation.
                var parentFolder = destinationProvider.GetOrCreateFolder(executionContext, destinationParentFolder);
                // A null folder aborts the upload with an ExpectedException that names the
                // requested parent path.
                if (parentFolder == null)
                {
                    throw new ExpectedException(
                        string.Format(CultureInfo.CurrentCulture, Properties.Resources.ErrorGetOrCreateFolder,
                            destinationParentFolder));
                }

                // The provider reports a newly created top-level folder through the
                // TopLevelFolderCreated state entry. When no such entry exists, Array.Find returns
                // a default pair whose Value is null, and the empty-string check skips it.
                if (isCrossWorkspaceFlow && parentFolder.State != null)
                {
                    // when going cross workspace, report up the workspace root as being new (e.g. to raise an on download event)
                    var topLevelFolderCreatedKvp = Array.Find(parentFolder.State,
                        i => i.Key.Equals("TopLevelFolderCreated", StringComparison.InvariantCulture));

                    if (!string.IsNullOrEmpty(topLevelFolderCreatedKvp.Value))
                    {
                        var createdAtTopLevel =
                            destinationProvider.GetItemsByPaths(executionContext,
                                new[] { new RelativePath(topLevelFolderCreatedKvp.Value) });
                        if (createdAtTopLevel != null)
                        {
                            foreach (var createdFolder in createdAtTopLevel)
                            {
                                if (destinationProvider.Workspace != null)
                                {
                                    // see if it was pre-existing in the consume namespace 
                                    var createdInConsumeNamespace = destinationProvider.Workspace.GetItemsByPaths(
                                        executionContext,
                                        new[] { new RelativePath(topLevelFolderCreatedKvp.Value) });
                                    // A folder that already exists in the destination's workspace
                                    // was not new from the user's view, so it is not reported as
                                    // created.
                                    if (createdInConsumeNamespace != null &&
                                        createdInConsumeNamespace.Any())
                                    {
                                        continue;
                                    }
                                }

                                var topLevelCreatedAsCoreItem =
                                    CoreItemFactory.CreateCoreItem(destinationProvider, createdFolder);
                                // if the destination is actually our workspace, adjust for that fact and then report out
                                if (isDestinationWorkspaceSource)
                                {
                                    // No primary item is passed here because the folder has no
                                    // source-side equivalent.
                                    topLevelCreatedAsCoreItem = SwitchWorkspaceItemToPrimaryNamespace(
                                        topLevelCreatedAsCoreItem,
                                        default(Item),
                                        sourceProvider);
                                }

                                createdForResult.Add(topLevelCreatedAsCoreItem);
                            }
                        }
                    }
                }

                // now we're ready to call the main upload function
                var uploadResponse = destinationProvider.UploadToMainProvider(executionContext,
                    parentFolder,
                    uploadFileName, itemExistence, childrenForUpload.ToArray(), circularReferencesToUploadedItem.ToArray(),
                    propertiesForUploadedFile);

                // adjust these results to make sense for the parent provider space
                var nativeCommandResult = CommandResultFromUploadResponse(uploadResponse, destinationProvider);

                // store the new item to enable downstream consumers to retrieve data when working with our own framework's types
                if (!uploadResponse.NewItem.IsNull)
                {
                    // TryAdd keeps the first item stored for a source id; a repeat upload of the
                    // same id does not overwrite it.
                    newItems.TryAdd(sourceItem.Id, uploadResponse.NewItem);
                }

                // we need to initialize WorkspaceItem from a source item if this was a workspace->primary or primary->workspace flow so the return for
                // sync/upload has the proper flow context for itemnames/extensions and other data that belongs to the workspace item
                foreach (var createdResult in nativeCommandResult.Created)
                {
                    // The workspace item is kept only for addressable sources. Such an item
                    // already existed, so it is reported as updated rather than created.
                    if (isDestinationWorkspaceSource)
                    {
                        // response is in workspace namespace since destination is workspace, we need to switch items for proper return context
                        var sourceItemForWorkspace = sourceItem.IsAddressable ? sourceItem : default;
                        var switchedCreatedResult = SwitchWorkspaceItemToPrimaryNamespace(createdResult,
                            sourceItemForWorkspace, sourceProvider);
                        if (sourceItem.IsAddressable)
                        {
                            // rare, but some of our apps report connections like this, so we're including it
                            updatedForResult.Add(switchedCreatedResult);
                        }
                        else
                        {
                            // this is the typical if we're doing upload or sync and the item id's not been seen yet
                            createdForResult.Add(switchedCreatedResult);
                        }
                    }
                    else if (isDestinationPrimarySource)
                    {
                        // A fresh context is used here rather than the cloned one, so the recycle
                        // and WriteCFile flags do not affect this lookup.
                        var sourceItemForWorkspace =
                            sourceProvider.GetItemsByPaths(new CoreExecutionContext(null),
                                new[] { new RelativePath(parentFolder.RelativePath) });

                        if (sourceItemForWorkspace != null && sourceItemForWorkspace.Any())
                        {
                            // this is a flow where the source provider is the *provider* for the workspace
                            // to make event handlers work properly on the receiving end, we need this
                            var srcItem = sourceItemForWorkspace.First();
                            // Only the first match is used when the path resolves to several
                            // items.
                            parentFolder.WorkspaceItem = srcItem;
                        }

                        // The parent folder is always reported as updated in this flow, even when
                        // no source folder was found.
                        updatedForResult.Add(parentFolder);

                        var sourceItemExists = true;
                        if (!sourceItem.IsAddressable)
                        {
                            var itemsBySourceItemPath = sourceProvider.GetItemsByPaths(new CoreExecutionContext(null),
                                new[] { new RelativePath(sourceItem.RelativePath) });
                            sourceItemExists = (itemsBySourceItemPath?.Any() ?? false);
                        }

                        if (sourceItemExists)
                        {
                            // When the source item exists it is linked as the workspace item and
                            // reported as updated. Otherwise it is reported as created so that
                            // downstream sync treats it as new.
                            createdResult.WorkspaceItem = sourceItem;
                            updatedForResult.Add(createdResult);
                        }
                        else
                            // rare edge condition when uploading, downloading, uploading again with versioning off
                            // source item does not exist but downstream consumer (server context) will try to sync it (atomically - no root folder context) and get an exception
                            createdForResult.Add(createdResult);
                    }
                    else
                    {
                        // Cross-workspace results are reported as they are, with no namespace
                        // switch.
                        createdForResult.Add(createdResult);
                    }
                }

                // a similar requirement for updates (inverted source/dest), hence the different method call
                foreach (var updatedResult in nativeCommandResult.Updated)
                {
                    var newUpdatedResult = updatedResult;
                    // Updates follow the same namespace rules as creates. The primary-destination
                    // branch modifies the result in place instead of replacing it.
                    if (isDestinationWorkspaceSource)
                    {
                        // response is in workspace namespace since destination is workspace, switch it to the primary namespace
                        newUpdatedResult =
                            SwitchWorkspaceItemToPrimaryNamespace(updatedResult, sourceItem, sourceProvider);
                    }
                    else if (isDestinationPrimarySource)
                    {
                        // destination is the primary, so keep the source workspace item for the return trip
                        updatedResult.WorkspaceItem = sourceItem;
                    }

                    updatedForResult.Add(newUpdatedResult);
                }

                // Every call records one map entry, even when NewItem is null.
                var uploadedItem = new UploadedItem(sourceItem, uploadResponse.NewItem, uploadResponse.VersionIdentityProperties, uploadFileName);
                uploadedItemMap.Add(uploadedItem);
                // any other successful operation provides this as a return type that we should stash for quick lookup later
                return uploadResponse.NewItem;
            }

            /// <summary>
            /// Builds a primary-provider CoreItem from a workspace result. ProviderItem becomes the
            /// primary equivalent, which may be default, and WorkspaceItem keeps the original
            /// provider item for reverse lookup.
            /// </summary>
            private static CoreItem SwitchWorkspaceItemToPrimaryNamespace(CoreItem workspaceItem,
                Item primaryEquivalent,
                ICoreProvider primaryProvider)
            {
                // convert to a primary item (since workspace items can't be created sans a primary item)
                // this method is primarily to enable reporting back results that make sense to the calling
                // context based on whether the user is using a workspace or the primary
                var retVal = CoreItemFactory.CreateCoreItem(primaryProvider, workspaceItem);
                retVal.ProviderItem = primaryEquivalent;
                // save the original workspace item for reverse lookup
                retVal.WorkspaceItem = workspaceItem.ProviderItem;
                return retVal;
            }

            // ReSharper disable once UnusedMember.Global
            public static CoreCommandResult Upload(CoreExecutionContext executionContext,
                ICoreProvider provider, CoreItem container, string path,
                ReferencedItem[] children,
                ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties)
            {
                // This entry point always treats the upload as a new item, so no existing-item
                // handling applies.
                var info = new ExistingItemInformation(ItemExistence.DoesNotExist, null);
                var uploadResponse = provider.UploadToMainProvider(executionContext, container, path, info, children,
                    circularReferencesToUploadedItem,
                    properties);

                return CommandResultFromUploadResponse(uploadResponse, provider);
            }

            /// <summary>
            /// Turns an upload response into a command result with at most one item. Created goes
            /// to the created list and Updated to the updated list. Any other status yields two
            /// empty lists, but the command status is still Ok.
            /// </summary>
            internal static CoreCommandResult CommandResultFromUploadResponse(UploadResponse uploadResponse,
                ICoreProvider provider)
            {
                var newItem = CoreItemFactory.CreateCoreItem(provider, uploadResponse.NewItem);
                var created = new List<CoreItem>();
                var updated = new List<CoreItem>();
                if (uploadResponse.ItemStatus == UploadedItemStatus.Created)
                {
                    created.Add(newItem);
                }

                if (uploadResponse.ItemStatus == UploadedItemStatus.Updated)
                {
                    updated.Add(newItem);
                }

                return new CoreCommandResult(created, updated, null, null, CommandStatus.Success, false);
            }

            private static void LogUploadSession(UploadItemsContext context, String sessionId, int totalUploadTime, int totalFilesUploaded, int filesAll)
            {
                // Session analytics are logged only when the destination is a primary provider
                // that has a workspace.
                if (context.DestinationProvider.WorkspaceFor == null && context.DestinationProvider.Workspace != null) //Note: only Log Session to Analytics when Primary is the destination
                {
                    double avgUploadPerFileTime = 0;
                    // This guards against division by zero; with no files uploaded, the average
                    // stays 0.
                    if (totalFilesUploaded != 0)
                    {
                        avgUploadPerFileTime = (double)totalUploadTime / totalFilesUploaded;
                    }

                    // The last argument counts files that were not uploaded, for example 10 total
                    // with 7 uploaded gives 3.
                    Utils.Logging.AdpLogger?.UploadSession(sessionId, avgUploadPerFileTime, totalFilesUploaded, filesAll - totalFilesUploaded);
                }
            }

            /// <summary>
            /// Records one uploaded file and adds it to the session totals. Interlocked is used
            /// because files upload in parallel and share these counters. The totals change only
            /// under the same primary-destination condition as LogUploadSession, so the two stay
            /// consistent.
            /// </summary>
            private static void LogUploadFile(UploadItemsContext context, String sessionId, int uploadTime, string uploadFileName, int rerfCount, ref int totalUploadTime, ref int totalFilesUploaded)
            {
                if (context.DestinationProvider.WorkspaceFor == null && context.DestinationProvider.Workspace != null) //Note: only Log Session to Analytics when Primary is the destination
                {
                    // A value of -1 marks an unknown size when the file can't be read. The
                    // extension stays empty in that case.
                    long fileSizeBytes = -1;
                    string fileExtension = string.Empty;
                    try
                    {
                        // try to get the file info of the file
                        var fileInfo = new System.IO.FileInfo(uploadFileName);
                        // Length throws when the file does not exist, which the empty catch below
                        // absorbs.
                        fileSizeBytes = fileInfo.Length;
                        fileExtension = fileInfo.Extension ?? "";
                    }
                    catch
                    {
                        // need not throw here because it's ok if the CFile dont exist.
                    }

                    Utils.Logging.AdpLogger?.UploadSessionFile(sessionId, uploadTime, rerfCount, fileSizeBytes, fileExtension);

                    Interlocked.Add(ref totalUploadTime, uploadTime);
                    Interlocked.Increment(ref totalFilesUploaded);
                }
            }

            public class UploadedItemsEventArgs : EventArgs
            {
                public UploadedItemsEventArgs(IEnumerable<UploadedItem> items)
                {
                    Items = items;
                }

                public IEnumerable<UploadedItem> Items { get; private set; }
            }

            /// <summary>
            /// Holds the per-session state for a multi-item upload: the reference graph, its
            /// levels, the circular edges removed from it, the files by item id, and the upload
            /// decisions. Mappings and ShellNotifier are set after construction.
            /// </summary>
            public class UploadItemsContext
            {
                public UploadItemsContext(CoreProgressMonitor progressMonitor, ICoreProvider sourceProvider,
                    ICoreProvider destinationProvider, CoreGraphBuilder.CoreGraphResponse coreGraph,
                    ConcurrentDictionary<string, CoreItemAndFile> filesAndItemsByItemId, ShouldUploadItemsResponse shouldUploadItems)
                {
                    ProgressMonitor = progressMonitor;
                    DestinationProvider = destinationProvider;
                    SourceProvider = sourceProvider;
                    Levels = coreGraph.Levels;
                    RemovedCircularEdges = coreGraph.RemovedCircularEdges;
                    Graph = coreGraph.Graph;
                    AllReferences = coreGraph.AllReferences;
                    FilesAndItesmByItemId = filesAndItemsByItemId;
                    ShouldUploadItems = shouldUploadItems;
                }

                public CoreProgressMonitor ProgressMonitor { get; private set; }
                public ICoreProvider DestinationProvider { get; private set; }
                public List<Reference> AllReferences { get; private set; }
                public Levels<string> Levels { get; private set; }
                /// <summary>
                /// This setter is public, unlike most members here, so the set of removed edges can
                /// be replaced after construction.
                /// </summary>
                public HashSet<Edge<string>> RemovedCircularEdges { get; set; }
                public IReadOnlyGraph<string> Graph { get; private set; }
                public ConcurrentDictionary<string, CoreItemAndFile> FilesAndItesmByItemId { get; private set; }

                public ShouldUploadItemsResponse ShouldUploadItems { get; private set; }
                public ICoreProvider SourceProvider { get; private set; }
                public IShellNotifier ShellNotifier { get; set; }

                public event EventHandler<UploadedItemsEventArgs> PreUploadCompleted;

                public void FirePreUploadCompleted(IEnumerable<UploadedItem> items)
                {
                    // Handlers run synchronously on the calling thread. With no subscribers this
                    // does nothing.
                    PreUploadCompleted?.Invoke(this, new UploadedItemsEventArgs(items));
                }

                public SendToMappings Mappings { get; set; }
            }
        }

        /// <summary>
        /// Gathers the references of the items being sent. overridePathMapping replaces source
        /// paths with destination paths, and the last two parameters are optional.
        /// </summary>
        internal interface ICoreReferenceGatherer
        {
            CoreReferenceGatherer.CoreReferenceResponse GatherReferences(
                CoreExecutionContext executionContext,
                IEnumerable<CoreItem> itemsToSend,
                Dictionary<Autodesk.Common.IO.RelativePath, Autodesk.Common.IO.RelativePath> overridePathMapping,
                string inventorProjectFile = null, Autodesk.Common.IO.FolderPath destinationWorkspaceRoot = null);
        }

        internal enum SyncGraphDecisionAlgorithm
        {
            PreferPrimary,
            ChooseWorkspace
        }

        public enum SyncReportingVerbiage
        {
            Generic,
            CheckingDownloading
        }

        public enum SyncType
        {
            FullSync,
            DownloadOnly
        }
    }

    /// <summary>
    /// An immutable pairing of a bridge with the source and destination bridge providers chosen for
    /// it.
    /// </summary>
    internal class SelectedBridgeWithProviderInformation
    {
        public SelectedBridgeWithProviderInformation(
            IDataSourceBridge bridge,
            IBridgeProvider sourceBridgeProvider,
            IBridgeProvider destinationBridgeProvider
        )
        {
            Bridge = bridge;
            SourceBridgeProvider = sourceBridgeProvider;
            DestinationBridgeProvider = destinationBridgeProvider;
        }

        public IDataSourceBridge Bridge { get; private set; }
        public IBridgeProvider SourceBridgeProvider { get; private set; }
        public IBridgeProvider DestinationBridgeProvider { get; private set; }
    }
}
