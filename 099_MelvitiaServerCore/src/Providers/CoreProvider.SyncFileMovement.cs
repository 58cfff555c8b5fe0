/*
 * Moves items between a workspace provider and a primary provider, level by level, following a
 * combined graph built from both sides. Each level runs its items through Parallel.ForEach. For
 * each node the code first decides whether to skip it: the item is missing, needs no transfer,
 * would be an upload during a download-only sync, or is filtered out as a download. It then picks
 * a source and a destination from the graph the node came from, gathers the node's child
 * references and any parent edges removed during deconfliction, and either sends the item or, if
 * it needs no transfer but has broken references, repairs those references in the workspace. The
 * two item maps are shared across threads and updated after each send, results from every item
 * collect in one concurrent bag that is returned, and a notification is posted if any sent item
 * was not addressable.
 */
namespace Melvitia.Server.Core.Providers
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Autodesk.Algorithms.Graphs;
    using Autodesk.Common;
    using Autodesk.Common.Exceptions;
    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Autodesk.Extensions.OpenTracing;
    using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
    using Melvitia.Branding;
    using Melvitia.Common.Utilities;
    using Melvitia.Common.Utilities.Collections;
    using Melvitia.Common.Utilities.Threading;
    using Melvitia.FileSystem.Common.Contracts;
    using Melvitia.RemoteFileSystem.Contracts;
    using Melvitia.Server.Core.Messaging;
    using Melvitia.Server.Core.Properties;
    using Melvitia.Server.Core.Utils;
    using Melvitia.VirtualFileSystem.Contracts;
    using CommandStatus = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus;
    using Exception = System.Exception;
    using Item = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item;
    using ItemExistence = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ItemExistence;
    using ItemNotFoundException = Autodesk.Common.Exceptions.ItemNotFoundException;
    using Reference = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Reference;
    using ReferencedItem = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ReferencedItem;
    using UploadSettings = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.UploadSettings;
    using File = System.IO.File;
    using ILogger = Autodesk.Common.Logging.ILogger;
    using LogType = Autodesk.Common.Logging.LogType;
    using RelativePath = Autodesk.Common.IO.RelativePath;

    /// <summary>
    ///     Defines the <see cref="CoreProvider" />
    /// </summary>
    internal sealed partial class CoreProvider : ICoreProvider, IDisposable
    {
        internal static partial class CoreSyncHelper
        {
            /// <summary>
            /// Performs a graph-based set of sync operations.
            /// </summary>
            /// <param name="executionContext">The ExecutionContext.</param>
            /// <param name="primaryProvider">The primary provider</param>
            /// <param name="workspaceProvider">The workspace provider</param>
            /// <param name="topLevelItems">A list of top level items from the operation.</param>
            /// <param name="graphDecider">Specifies the item indexes combine graph decider.</param>
            /// <param name="levels">The different levels of upload.</param>
            /// <param name="removedEdges">The list of edges removed during deconfliction.</param>
            /// <param name="combinedGraph">The combined graph.</param>
            /// <param name="syncType">The operation being performed.</param>
            /// <param name="reportingVerbiage">The reporting verbiage.</param>
            /// <param name="progressMonitor">The ProgressMonitor.</param>
            /// <returns>A <see cref="IEnumerable{CoreSyncResult}" /> where each represents a part of the sync.</returns>
            internal static IEnumerable<CoreSyncResult> PerformFileMovement(CoreExecutionContext executionContext, ICoreProvider primaryProvider, ICoreProvider workspaceProvider, IEnumerable<CoreItem> topLevelItems, CoreItemGraphDecider graphDecider, Levels<GraphCombineResult<ItemGraphNode>> levels, HashSet<Edge<GraphCombineResult<ItemGraphNode>>> removedEdges, IReadOnlyGraph<GraphCombineResult<ItemGraphNode>> combinedGraph, SyncType syncType, SyncReportingVerbiage reportingVerbiage, CoreProgressMonitor progressMonitor)
            {
                // These checks run before any work starts, so a bad argument fails the call before
                // anything has been moved or logged.
                if (primaryProvider == null)
                {
                    throw new ArgumentNullException("primaryProvider");
                }

                if (workspaceProvider == null)
                {
                    throw new ArgumentNullException("workspaceProvider");
                }

                if (graphDecider == null)
                {
                    throw new ArgumentNullException("graphDecider");
                }

                if (levels == null)
                {
                    throw new ArgumentNullException("levels");
                }

                if (removedEdges == null)
                {
                    throw new ArgumentNullException("removedEdges");
                }

                if (combinedGraph == null)
                {
                    throw new ArgumentNullException("combinedGraph");
                }

                // The three lookup tables on the decider are all read further down. A null table
                // is reported as out of range against the decider argument, not as a null
                // argument.
                if (graphDecider.ItemsFromProviderByRelativePath == null)
                {
                    throw new ArgumentOutOfRangeException("graphDecider", "Graph decider has a null value for ItemsFromProviderByRelativePath");
                }

                if (graphDecider.ItemsFromWorkspaceByRelativePath == null)
                {
                    throw new ArgumentOutOfRangeException("graphDecider", "Graph decider has a null value for ItemsFromWorkspaceByRelativePath");
                }

                if (graphDecider.RequiresTransferByRelativePath == null)
                {
                    throw new ArgumentOutOfRangeException("graphDecider", "Graph decider has a null value for RequiresTransferByRelativePath");
                }

                // Every combined-graph node records which input graph it came from. Graph0 holds
                // workspace items and Graph1 holds primary provider items, and each later branch
                // on GraphUsed compares against these two locals.
                UseGraph workspaceGraph = UseGraph.Graph0;
                UseGraph primaryProviderGraph = UseGraph.Graph1;
                // Every later use of this logger goes through a null-conditional call, so a null
                // logger only turns logging off.
                ILogger combinedLogger = primaryProvider.MergeLogger(executionContext);

                // This single options instance is shared by the level loop and the nested child
                // loop. Its thread limit is reset from the upload settings at the start of each
                // level.
                ParallelOptions parallelOptions = new ParallelOptions();
                // Only top-level items that carry an opening process id are collected here; their
                // paths later set the openingCommandProcessed flag for the download filter. The
                // set ignores case, so "A\b.ipt" and "a\B.ipt" count as one path.
                HashSet<string> topLevelItemsByPath =
                    new HashSet<string>(
                        from i in topLevelItems
                        where i.OpeningProcessId.HasValue
                        select i.RelativePath.Value,
                        StringComparer.OrdinalIgnoreCase);
                // Items within a level are processed in parallel and each adds its own result, so
                // the collection must be concurrent. This same bag is the method's return value.
                ConcurrentBag<CoreSyncResult> sendToResults = new ConcurrentBag<CoreSyncResult>();

                var workspaceItemsRelPathDictionary = (from i in graphDecider.ItemsFromWorkspaceByRelativePath select new KeyValuePair<RelativePath, Item>(new RelativePath(i.Key), i.Value))
                                          .ToDictionary(i => i.Key, i => i.Value);
                // This concurrent copy is mutable. It is updated after each upload to the
                // workspace, it resolves children when the workspace is the destination, and the
                // repair branch reads it.
                var workspaceNodes = new ConcurrentDictionary<RelativePath, Item>(workspaceItemsRelPathDictionary);

                // The plain dictionary is kept as well. A ConcurrentDictionary built from it
                // copies its entries, so later writes to providerNodes never reach it, and it is
                // used below as the pre-sync view of what already exists on the primary provider.
                var providerNodesDictionary = (from i in graphDecider.ItemsFromProviderByRelativePath select new KeyValuePair<RelativePath, Item>(new RelativePath(i.Key), i.Value))
                                          .ToDictionary(i => i.Key, i => i.Value);
                var providerNodes = new ConcurrentDictionary<RelativePath, Item>(providerNodesDictionary);

                // Written from parallel item bodies, but only ever set to true. It is read once,
                // after every level has finished.
                bool hasAtLeastOneOutsideTheConeFile = false;
                // This is the decider's own dictionary, keyed by path string. An entry of false
                // means the item needs no transfer, and a path with no entry is treated as needing
                // one.
                ConcurrentDictionary<string, bool> requiresTransferByRelativePath = graphDecider.RequiresTransferByRelativePath;

                // Each node counts as two progress steps. For example, levels of 2, 4 and 1 items
                // give 7 items and 14 steps. With zero or one item the step count is left unset.
                var calculationOfItems = 0;
                for (var i = 0; i < levels.LevelCount; ++i)
                {
                    calculationOfItems += levels[i].Count();
                }
                if (calculationOfItems > 1)
                {
                    progressMonitor.SetNumberOfSteps(calculationOfItems * 2);
                }

                // And finally, take the former levels (let me remind you they're ordered by hierarchy), and send 'em one by one.
                for (int i = 0; i < levels.LevelCount; ++i)
                {
                    // One performance log per level; the using block disposes it at the end of the
                    // level even when an exception escapes.
                    using (MultiSourcePerformanceLog performanceMonitor = new MultiSourcePerformanceLog(primaryProvider.Facilities.OpenTracer, combinedLogger, "Syncing Level", Tags.PerformanceData))
                    {
                        try
                        {
                            // Only workspace-graph nodes are sized, because they are the upload
                            // candidates. The item Id is used as a local file path, and a file
                            // that does not exist counts as 0 bytes. The query is lazy and is
                            // enumerated once, by ToArray.
                            IEnumerable<long> fileSizes = levels[i].Where(file => file.GraphUsed == workspaceGraph).Select(file =>
                                                                                                          {
                                                                                                              if (File.Exists(file.Item.Item.Id) == false)
                                                                                                              {
                                                                                                                  return 0;
                                                                                                              }

                                                                                                              return (new FileInfo(file.Item.Item.Id)).Length;
                                                                                                          });
                            // The primary provider turns these sizes into upload settings, and
                            // their thread count caps both parallel loops for this level.
                            UploadSettings uploadSettings = primaryProvider.GetUploadSettings(executionContext, fileSizes.ToArray());
                            parallelOptions.MaxDegreeOfParallelism = uploadSettings.NumberOfThreadsToUse;

                            // Parallel.ForEach returns only after every item of the level is done,
                            // so map updates made by one level are visible to the next. An
                            // exception thrown in any item body, including a cancellation, comes
                            // out of the loop wrapped in an AggregateException.
                            System.Threading.Tasks.Parallel.ForEach(levels[i], parallelOptions, item =>
                            {
                                // Checked when each item starts, so a cancellation stops items
                                // that have not begun. Items already running go on until their
                                // second check, just before data is sent.
                                progressMonitor.CancellationToken.ThrowIfCancellationRequested();

                                bool isBroken = item.Item.HasBrokenReferences;
                                RelativePath itemPath = item.Item.RelativePathOfItem;
                                // Example: if the decider recorded "a\b.ipt" as false,
                                // hasPreRequisites becomes false. If it recorded true, or has no
                                // entry for that path, the item is treated as needing transfer.
                                bool hasPreRequisites = true;
                                if (requiresTransferByRelativePath.ContainsKey((string)itemPath) && requiresTransferByRelativePath[(string)itemPath] == false)
                                {
                                    hasPreRequisites = false;
                                }

                                if (hasPreRequisites)
                                {
                                    // Only the step description changes here. It is set for any
                                    // item that needs transfer, whichever way the item will go.
                                    if (reportingVerbiage == SyncReportingVerbiage.CheckingDownloading)
                                    {
                                        progressMonitor.SetJobStepDescription(Resources.DownloadingLatestVersion);
                                    }
                                }

                                // Records a skipped item as a successful result that counts one
                                // file and one skipped file, so the summed statistics include
                                // skipped items.
                                Action sendResult = () =>
                                    {
                                        CoreSyncResult skippedMessage = new CoreSyncResult(new CoreCommandResult(CommandStatus.Success));
                                        skippedMessage.Statistics.TotalNumberOfSkippedFiles = 1;
                                        skippedMessage.Statistics.TotalNumberOfFiles = 1;
                                        sendToResults.Add(skippedMessage);
                                    };

                                // Each skip branch finishes both of the item's steps before it
                                // returns, so the progress total still adds up.
                                if (item.Item.IsMissing)
                                {
                                    progressMonitor.StepsFinished(2);
                                    TrayNotifier.ShowBalloonDebug(string.Format(CultureInfo.CurrentCulture, "Item with relative path of {0} is missing from both graphs.", item.Item.RelativePathOfItem.Value), TrayNotifier.PostType.Warning);
                                    sendResult();
                                    return;
                                }

                                // An item that needs no transfer and has no broken references
                                // needs no action. An item that needs no transfer but is broken is
                                // not skipped here; it goes on to the repair branch further down.
                                if (!hasPreRequisites && !isBroken)
                                {
                                    progressMonitor.StepsFinished(2);
                                    combinedLogger?.Log(LogType.Debug, "{RelativePath} does not need to be transferred", item.Item.RelativePathOfItem.Value);
                                    sendResult();
                                    return;
                                }

                                // Workspace-graph items would be uploads, so a download-only sync
                                // skips them even when they are broken.
                                if (item.GraphUsed == workspaceGraph && syncType == SyncType.DownloadOnly)
                                {
                                    progressMonitor.StepsFinished(2);
                                    combinedLogger?.Log(LogType.Debug, "{RelativePath} is not being uploaded because this is an open command", item.Item.RelativePathOfItem.Value);
                                    sendResult();
                                    return;
                                }

                                ICoreProvider src;
                                ICoreProvider up;
                                ConcurrentDictionary<RelativePath, Item> itemsForUpload;
                                // For primary-provider items the download filter decides. A
                                // SkipDownload answer skips the item, whether or not it is broken.
                                if (item.GraphUsed == primaryProviderGraph)
                                {
                                    // This is a client item and not one that we'd upload.
                                    bool openingCommandProcessed = topLevelItemsByPath.Contains((string)item.Item.RelativePathOfItem);

                                    // For empty syncs (where numberOfFilesToSend == 0 && numberOfFilesSkipped == 0) the server is going to upload EVERYTHING in the graph up to the server.
                                    // The conditions should be the same as in the CheckForChanges command.
                                    // Unless we calculate stuff ourselves (since we're between source and destination)
                                    if (CoreDownloadFilter.CalculateDownloadAction(primaryProvider, new RelativePath((string)item.Item.Item.RelativePath), openingCommandProcessed, executionContext.TaskId) == DownloadAction.SkipDownload)
                                    {
                                        progressMonitor.StepsFinished(2);
                                        sendResult();
                                        return;
                                    }
                                }

                                // Reset our source of children.
                                if (item.GraphUsed == workspaceGraph)
                                {
                                    // Workspace nodes go from the workspace to the primary
                                    // provider, so their children are looked up in providerNodes;
                                    // other nodes go the opposite way and use workspaceNodes.
                                    // Children are looked up in the destination's map because
                                    // references must point at the destination's copies.
                                    src = workspaceProvider;
                                    up = primaryProvider;
                                    itemsForUpload = providerNodes;
                                }
                                else
                                {
                                    src = primaryProvider;
                                    up = workspaceProvider;
                                    itemsForUpload = workspaceNodes;
                                }

                                // The children sequence is enumerated twice, once by Count to size
                                // the list and once by the nested loop.
                                IEnumerable<GraphCombineResult<ItemGraphNode>> children = combinedGraph.GetChildren(item);
                                // The nested child loop runs in parallel and List is not
                                // thread-safe, so this lock guards both lists.
                                object childrenForUploadLock = new object();

                                // Gather what's missing between this item and the parents.
                                List<ReferencedItem> childrenForUpload = new List<ReferencedItem>(children.Count());

                                // These should always be references deeper in the model for a download operation.
                                List<ReferencedItem> skippedCircularReferencesForFixing = new List<ReferencedItem>();

                                // Because this loop is parallel, the order of childrenForUpload
                                // depends on thread timing and not on the order of edges in the
                                // graph.
                                System.Threading.Tasks.Parallel.ForEach(children, parallelOptions, child =>
                                {
                                    // A child that is not in the destination map is logged as a
                                    // warning and left out of the item's references.
                                    if (!itemsForUpload.ContainsKey(new RelativePath((string)child.Item.RelativePathOfItem)))
                                    {
                                        progressMonitor.StepsFinished(2);
                                        combinedLogger?.Log(LogType.Warning, "Unable to find child for {ParentFileName} with relative path of {RelativePath}", item.Item.Item.Name, child.Item.RelativePathOfItem.Value);
                                        return;
                                    }

                                    // A child returned by GetChildren should always have an edge
                                    // from this item; if it does not, GetNonNullOrThrow stops the
                                    // item. The edge tag, when present, supplies the reference id;
                                    // otherwise the id stays empty.
                                    Item found = itemsForUpload[new RelativePath((string)child.Item.RelativePathOfItem)];
                                    Edge<GraphCombineResult<ItemGraphNode>> originalEdge = combinedGraph.FindEdge(item, child);
                                    ExceptionUtils.GetNonNullOrThrow(originalEdge, "originalEdge", "PerformFileMovement");
                                    string referenceId = string.Empty;
                                    if (originalEdge.Tag != null)
                                    {
                                        referenceId = originalEdge.Tag.ToString();
                                    }

                                    // The child's IsABrokenChild flag is passed as the third
                                    // argument.
                                    ReferencedItem referencedItem = new ReferencedItem(found, referenceId, child.Item.IsABrokenChild);
                                    lock (childrenForUploadLock)
                                    {
                                        // A null destination item is never sent as a reference.
                                        // When the workspace is the destination, the child is kept
                                        // for fixing, built from the child's own node item; when
                                        // the primary provider is the destination, the child is
                                        // dropped.
                                        if (referencedItem.Item.IsNull == true)
                                        {
                                            if (up == workspaceProvider)
                                            {
                                                // This is probably a circular reference or something similar.
                                                skippedCircularReferencesForFixing.Add(new ReferencedItem(child.Item.Item, referencedItem.ReferenceId, referencedItem.HasPathChanged));
                                            }

                                            return;
                                        }

                                        childrenForUpload.Add(referencedItem);
                                    }
                                });

                                // Reference deconfliction where the parent changes.
                                IEnumerable<Edge<GraphCombineResult<ItemGraphNode>>> sameParents = removedEdges.Where(edge => edge.Child.Item.RelativePathOfItem.Value.Equals((string)item.Item.Item.RelativePath, StringComparison.CurrentCultureIgnoreCase));
                                // Edges removed during deconfliction whose child is this item
                                // become parent references. The child's path is matched with a
                                // current-culture, case-insensitive comparison.
                                var parents = new List<ReferencedItem>();

                                foreach (Edge<GraphCombineResult<ItemGraphNode>> parent in sameParents)
                                {
                                    // The indexer throws KeyNotFoundException if the parent's path
                                    // is not in the destination map. Unlike child references, a
                                    // parent with no edge tag gets a null reference id, not an
                                    // empty one.
                                    Item parentItemFromUploaderGraph = itemsForUpload[new RelativePath((string)parent.Parent.Item.RelativePathOfItem)];
                                    string parentReferenceId = null;
                                    if (parent.Tag != null)
                                    {
                                        parentReferenceId = parent.Tag.ToString();
                                    }

                                    parents.Add(new ReferencedItem(parentItemFromUploaderGraph, parentReferenceId, false));
                                }

                                // A second cancellation check, after references are gathered and
                                // before anything is written to a provider.
                                progressMonitor.CancellationToken.ThrowIfCancellationRequested();

                                // Only items that need transfer are sent. Items that need no
                                // transfer reach the else branch, which acts only on broken items
                                // going to the workspace.
                                if (hasPreRequisites)
                                {
                                    // A null logger makes the using block dispose nothing, which
                                    // C# allows, so the send still runs without timing.
                                    using (src.MergeLogger(executionContext)?.
                                                CreatePerformanceLog(LogType.Debug,
                                                                     messageTemplate: "CoreSyncHelper: Sending {FileName} from {SourceProvider} to {DestinationProvider}",
                                                                     propertyValues: new object[] { item.Item.Item.Name, src.Name, up.Name }))
                                    {
                                        // The helper is built over the source provider, and the
                                        // destination is passed into the send call.
                                        CoreSendToHelper sendHelper = new CoreSendToHelper(src);
                                        // Items that are not addressable are flagged so that one
                                        // message can be posted after all levels. The flag is
                                        // written without a lock, which works because it only ever
                                        // moves to true.
                                        if (item.Item.Item.IsAddressable == false)
                                        {
                                            hasAtLeastOneOutsideTheConeFile = true;
                                        }

                                        // We can choose to save something as an exclusive add
                                        ExistingItemInformation existingItemInformation = new ExistingItemInformation(ItemExistence.DoNotKnowIfItemExists, null);
                                        // Existence is worked out only when sending to the primary
                                        // provider, and it uses the pre-sync snapshot. A path with
                                        // a non-null item becomes Exists with that item's id; a
                                        // missing path or null item becomes DoesNotExist. When the
                                        // workspace is the destination, existence stays unknown.
                                        if (up == primaryProvider)
                                        {
                                            // We must check for whether the item exists.
                                            if (providerNodesDictionary.TryGetValue(new RelativePath((string)item.Item.RelativePathOfItem), out Item itemOnProvider) && !itemOnProvider.IsNull)
                                            {
                                                existingItemInformation.Existence = ItemExistence.Exists;
                                                existingItemInformation.IdIfExists = itemOnProvider.Id;
                                            }
                                            else
                                            {
                                                existingItemInformation.Existence = ItemExistence.DoesNotExist;
                                            }
                                        }

                                        // Regular child references come first, followed by the
                                        // circular ones kept for fixing. The concatenation is
                                        // lazy.
                                        IEnumerable<ReferencedItem> items = childrenForUpload.Concat(skippedCircularReferencesForFixing);
                                        // The item is sent with its child and parent references;
                                        // the broken flag and ShouldRecycleLocalFile are passed
                                        // through unchanged.
                                        CoreCommandResult uploadResult = sendHelper.SendToProviderWithoutGathering(executionContext, up, item.Item.Item, existingItemInformation, items, parents, isBroken, item.Item.ShouldRecycleLocalFile, progressMonitor);
                                        CoreSyncResult syncResult = new CoreSyncResult(uploadResult);
                                        // A broken item is recorded by path on its result even
                                        // though it was sent.
                                        if (isBroken)
                                        {
                                            syncResult.AddRelativePathWithBrokenReference(new RelativePath((string)item.Item.Item.RelativePath));
                                        }

                                        sendToResults.Add(syncResult);

                                        // Update the dictionary for our own future uploads going forward.
                                        foreach (CoreItem coreItem in uploadResult.Created.Union(uploadResult.Updated))
                                        {
                                            // It is updated on the destination provider so we need to get it from there, with that Item Id
                                            Item uploadItem = (up == workspaceProvider) ? coreItem.WorkspaceItem : coreItem.ProviderItem;
                                            // Created and updated items replace their map entries.
                                            // The item is taken from the destination's side, so
                                            // later levels resolve these paths as children to the
                                            // destination's new item.
                                            itemsForUpload[new RelativePath((string)coreItem.RelativePath)] = uploadItem;
                                        }

                                        // Returning here skips the StepsFinished call at the end
                                        // of the body. For sent items the monitor is handed to the
                                        // send helper instead.
                                        return;
                                    }
                                }
                                else
                                {
                                    // Fix the broken items.
                                    if (isBroken && up == workspaceProvider)
                                    {
                                        // Reached only when an item needs no transfer, is broken
                                        // and is going to the workspace, which means it is a
                                        // primary-provider node. A broken workspace-graph node
                                        // that needs no transfer adds no result at all.
                                        List<ReferencedItem> itemReferences = new List<ReferencedItem>();
                                        itemReferences.AddRange(childrenForUpload);
                                        itemReferences.AddRange(skippedCircularReferencesForFixing);

                                        // The indexer throws if the item's path is not in
                                        // workspaceNodes. A null item is skipped without adding a
                                        // result.
                                        Item itemToUpdate = workspaceNodes[new RelativePath((string)item.Item.RelativePathOfItem)];
                                        if (!itemToUpdate.IsNull)
                                        {
                                            RelativePath itemRelativePath = new RelativePath((string)itemToUpdate.RelativePath);
                                            // ToDictionary throws ArgumentException if two
                                            // references share an id, ignoring case.
                                            Dictionary<string, Item> updatedReferencedItems = itemReferences.ToDictionary(x => x.Item.Id, x => x.Item, StringComparer.OrdinalIgnoreCase);
                                            // Each reference links this item's id to one child's
                                            // id under its reference id, with true as the last
                                            // argument.
                                            IEnumerable<Reference> brokenReferences = itemReferences.Select(refs => new Reference(item.Item.Item.Id, refs.Item.Id, refs.ReferenceId, true));
                                            string localWorkspacePath = CoreSendToHelper.GetWorkspacePath(executionContext, workspaceProvider, (string)itemToUpdate.RelativePath);
                                            // The destination passed to FixReferences comes from
                                            // the workspace provider through GetPrimaryProvider,
                                            // not from the primaryProvider argument.
                                            ICoreProvider destination = GetPrimaryProvider(workspaceProvider);
                                            CoreSendToHelper.FixReferences(executionContext, workspaceProvider, destination, itemToUpdate.Id, itemRelativePath, true, null, null, brokenReferences.ToArray(), localWorkspacePath, updatedReferencedItems);
                                            // The repair result counts as one skipped file with
                                            // status Success, and it records the item's path as
                                            // having a broken reference.
                                            CoreSyncResult syncResult = new CoreSyncResult(null, null, null, null, CommandStatus.Success, false);
                                            syncResult.Statistics.TotalNumberOfFiles = 1;
                                            syncResult.Statistics.TotalNumberOfSkippedFiles = 1;
                                            syncResult.AddRelativePathWithBrokenReference(new RelativePath((string)item.Item.RelativePathOfItem));
                                            sendToResults.Add(syncResult);
                                        }
                                    }
                                }

                                // Reached only by items that needed no transfer, whether or not
                                // they were repaired; both of their steps finish here.
                                progressMonitor.StepsFinished(2);
                            });

                            // Lists every item path in this level on the level's performance log.
                            performanceMonitor.PerformanceLog?.AddCustomProperties(new[] { KeyValuePairUtils.CreateStringPair("ItemPaths", levels[i].Select(file => file.Item.RelativePathOfItem.Value)) });

                            // The sum covers the whole result bag, including results from earlier
                            // levels, so each level's byte tag is a running total.
                            long totalBytes = sendToResults.Sum(x => x.Statistics.TotalNumberOfBytesToTransfer);

                            performanceMonitor
                                ?.TagWith("Syncing Level", i)
                                .TagWith("Total Number of Files", levels[i].Count())
                                .TagWith("Total Size of File(s) in bytes", totalBytes);
                        }
                        catch (Exception e)
                        {
                            // The exception is tagged on the tracer and rethrown with its stack
                            // intact, which ends the remaining levels.
                            performanceMonitor.OpenTracer?.IgnoreAndTag(e);
                            throw;
                        }
                    }
                }

                // Posted once, after every level has finished, no matter how many items were
                // flagged.
                if (hasAtLeastOneOutsideTheConeFile)
                {
                    PostOutsideTheConeMessage();
                }

                // The bag itself is returned. Its enumeration order follows the bag and not the
                // order in which items were processed.
                return sendToResults;
            }
        }
    }
}
