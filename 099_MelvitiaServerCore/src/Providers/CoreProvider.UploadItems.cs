/*
 * Uploads a dependency-ordered set of items from a source provider to a destination provider, and
 * pairs each primary item with its workspace counterpart for graph comparison. UploadItems walks
 * context.Levels one after another and uploads the items of each level in parallel. A shared
 * newItems map, seeded with skipped items and passed by ref to each upload, is how children and
 * circular references get resolved to destination items. When the providers are related,
 * destination existence is fetched in one batch before any upload. Results are gathered in
 * concurrent bags, notifications and bridge callbacks fire per item, and the session is logged on
 * both success and failure.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Common.Contracts;
using Melvitia.Core;
using Melvitia.Server.WorkspaceMonitor;
using RelativePath = Autodesk.Common.IO.RelativePath;
using HostViewsRelativePath = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath;

namespace Melvitia.Server.Core.Providers
{
    internal sealed partial class CoreProvider : ICoreProvider, IDisposable
    {
        internal static partial class CoreSyncHelper
        {
            internal partial class CoreItemGraphDecider : IGraphDecider<ItemGraphNode>, IAssociater<ItemGraphNode>
            {
                /// <summary>
                /// Finds the counterpart of a node on the other provider, first in the matching
                /// item cache and then by asking that provider for the same relative path. It
                /// records both items by path and returns the pair in the order set by
                /// _primaryDirection. A node from _providerPrimary is matched against the
                /// workspace; any other provider is treated as the workspace side.
                /// </summary>
                public AssociatedItems<ItemGraphNode> GetAssociatedItems(ItemGraphNode node)
                {
                    Check.IsNotNull(node, nameof(node));
                    ItemGraphNode primaryNode = new ItemGraphNode(default(Item), _providerPrimary, node.RelativePathOfItem, false, false, false);
                    ItemGraphNode workspaceNode = new ItemGraphNode(default(Item), _providerWorkspace, node.RelativePathOfItem, false, false, false);

                    // The host-views path is built up front, but it is only sent to a provider
                    // when the cache lookup misses.
                    HostViewsRelativePath hostViewsRelativePath = new HostViewsRelativePath((string)node.RelativePathOfItem);

                    if (node.Provider == _providerPrimary)
                    {
                        primaryNode = node;
                        RelativePath relativePath = node.RelativePathOfItem;
                        // On a cache miss the workspace provider is queried for this single path.
                        // Only a reply of exactly one item counts as a match. A null reply, an
                        // empty array or several items all produce a node with a default Item,
                        // which stands for "no counterpart".
                        if (!_workspaceItemCache.TryGetValue(relativePath, out workspaceNode))
                        {
                            Item[] workspaceItems = _providerWorkspace.GetItemsByPaths(_executionContext, new[] { hostViewsRelativePath });
                            if (workspaceItems != null && workspaceItems.Length == 1)
                            {
                                workspaceNode = new ItemGraphNode(workspaceItems[0], _providerWorkspace, relativePath, false, false, false);
                            }
                            else
                            {
                                workspaceNode = new ItemGraphNode(default(Item), _providerWorkspace, relativePath, false, false, false);
                            }
                        }
                    }
                    else
                    {
                        workspaceNode = node;
                        RelativePath relativePath = node.RelativePathOfItem;
                        // Mirror of the primary branch: a workspace node looks up its primary
                        // counterpart in _primaryItemCache, and on a miss it asks
                        // _providerPrimary, again accepting only a single-item reply.
                        if (!_primaryItemCache.TryGetValue(relativePath, out primaryNode))
                        {
                            Item[] primaryItems = _providerPrimary.GetItemsByPaths(_executionContext, new[] { hostViewsRelativePath });
                            if (primaryItems != null && primaryItems.Length == 1)
                            {
                                primaryNode = new ItemGraphNode(primaryItems[0], _providerPrimary, relativePath, false, false, false);
                            }
                            else
                            {
                                primaryNode = new ItemGraphNode(default(Item), _providerPrimary, relativePath, false, false, false);
                            }
                        }
                    }

                    // Both maps are keyed by the string form of the path, so a repeated call for
                    // the same path overwrites the earlier entry. The stored Item may be the
                    // default value when no counterpart was found.
                    _workspaceItems[(string)node.RelativePathOfItem] = workspaceNode.Item;
                    _providerItems[(string)node.RelativePathOfItem] = primaryNode.Item;

                    var associatedWorkspaceItem = workspaceNode;
                    var associatedPrimaryItem = primaryNode;

                    // Forward puts the primary item first and the workspace item second. Every
                    // other direction swaps them, so callers read the pair according to the same
                    // direction.
                    if (_primaryDirection == UseGraph.Forward)
                    {
                        return new AssociatedItems<ItemGraphNode>(associatedPrimaryItem, associatedWorkspaceItem);
                    }
                    else
                    {
                        return new AssociatedItems<ItemGraphNode>(associatedWorkspaceItem, associatedPrimaryItem);
                    }
                }

                /// <summary>
                /// Holds a decision as three values: a direction, whether to transfer, and whether
                /// to recycle the local file. The values are set only through the constructor, and
                /// ShouldRecycleLocalFile is false unless passed.
                /// </summary>
                [SuppressMessage("Design", "CA1034:Nested types should not be visible")]
                private sealed class ResultDirectionAndShouldTransfer
                {
                    public UseGraph ResultDirection { get; private set; }
                    public bool ShouldTransfer { get; private set; }
                    public bool ShouldRecycleLocalFile { get; private set; }

                    public ResultDirectionAndShouldTransfer(UseGraph resultDirection, bool shouldTransfer, bool shouldRecycleLocalFile = false)
                    {
                        ResultDirection = resultDirection;
                        ShouldTransfer = shouldTransfer;
                        ShouldRecycleLocalFile = shouldRecycleLocalFile;
                    }
                }

            }
        }

        internal partial class CoreUploader
        {
            public CoreUploader()
            {
            }

            /// <summary>
            /// Keeps a graph child only when it also has a reference record from this parent and
            /// already has an entry in newItems, and it keeps the graph's order. Example: graph
            /// children A, B, C; references for A and B; newItems holding B and C; only B is
            /// returned. The reference lookup uses ordinal comparison, while newItems ignores case.
            /// </summary>
            private static IEnumerable<ReferencedItem> GetChildrenForUpload(IEnumerable<string> childrenFromGraph,
                Dictionary<string, Reference> childrenFromReferences,
                ConcurrentDictionary<string, Item> newItems)
            {
                List<ReferencedItem> resultList = new List<ReferencedItem>();
                foreach (string childFromGraph in childrenFromGraph)
                {
                    if (childrenFromReferences.ContainsKey(childFromGraph) && newItems.ContainsKey(childFromGraph))
                    {
                        Item childForUpload = newItems[childFromGraph];
                        Reference referenceInfo = childrenFromReferences[childFromGraph];
                        ReferencedItem reference = new ReferencedItem(childForUpload, referenceInfo.ReferenceId, referenceInfo.HasPathChanged);
                        resultList.Add(reference);
                    }
                }

                return resultList;
            }

            /// <summary>
            /// Uploads every item listed in context.Levels and returns the created and updated
            /// items with a Success status. A level starts only after the previous level's parallel
            /// loop has finished.
            /// </summary>
            public static CoreCommandResult UploadItems(CoreExecutionContext executionContext, UploadItemsContext context)
            {
                // Ensures Mappings is set before destination paths are computed from it, both here
                // and inside the per-item loop.
                if (context.Mappings == null)
                {
                    context.Mappings = new SendToMappings();
                }

                // Keyed by source item id, ignoring case. Skipped items are added first, mapped to
                // their existing destination item, so parents uploaded later can still reference
                // children that are not uploaded again. TryAdd keeps the first entry when an id
                // repeats.
                ConcurrentDictionary<string, Item> newItems = new ConcurrentDictionary<string, Item>(StringComparer.OrdinalIgnoreCase);

                foreach (SkipUploadItem skipUploadItemPair in context.ShouldUploadItems.ItemsToSkip)
                {
                    newItems.TryAdd(skipUploadItemPair.SourceItem.Id, skipUploadItemPair.DestinationItem);
                }

                ConcurrentBag<CoreItem> createdForResult = new ConcurrentBag<CoreItem>();
                ConcurrentBag<CoreItem> updatedForResult = new ConcurrentBag<CoreItem>();
                bool hasAtLeastOneOutsideTheConeFile = false;

                // Stays empty when the providers are unrelated. In that case the per-item
                // existence check is skipped and every item is uploaded as not existing.
                Dictionary<RelativePath, Item> destinationItemsExistence = new Dictionary<RelativePath, Item>();
                ProviderRelationship providerRelationship = GetProviderRelationship(context.SourceProvider, context.DestinationProvider);
                if (providerRelationship != ProviderRelationship.SourceAndDestinationAreUnrelated)
                {
                    // Computes the destination relative path of every file to upload, through the
                    // mappings when they are present and from the item's own path otherwise.
                    IEnumerable<string> relativePathsFromDestination = context.FilesAndItesmByItemId.Select(f => context.Mappings != null ?context.Mappings.GetDestinationRelativePath(f.Value.ProviderItem) :f.Value.ProviderItem.RelativePath.Value).ToArray();
                    if (relativePathsFromDestination.Any())
                    {
                        Item[] existingItems = context.DestinationProvider.GetItemsByPaths(executionContext,
                            relativePathsFromDestination.Select(p => new HostViewsRelativePath(p)).ToArray());
                        // The dictionary is keyed by the destination relative path of each
                        // returned item, and ToDictionary requires those paths to be distinct.
                        destinationItemsExistence = existingItems.ToDictionary(i => new RelativePath((string)i.RelativePath), i => i);
                    }
                }

                int totalUploadTime = 0;
                int totalFilesUploaded = 0;
                int totalReferences = 0;
                string sessionId = Guid.NewGuid().ToString("D", System.Globalization.CultureInfo.InvariantCulture);
                // Sums the number of entries in every level. The total is only passed to the
                // session log.
                for (int i = 0; i < context.Levels.LevelCount; i++)
                {
                    totalReferences += context.Levels[i].Count();
                }
                for (int index = 0; index < context.Levels.LevelCount; index++)
                {
                    // Cancellation is checked before each level as well as inside each item body,
                    // so a cancel stops new work at both points.
                    context.ProgressMonitor.CancellationToken.ThrowIfCancellationRequested();
                    // Sizes are gathered only for ids that have file data. The destination
                    // provider turns them into upload settings, whose thread count becomes the
                    // parallelism limit for this level.
                    IEnumerable<long> sizes = context.Levels[index].Where(file => context.FilesAndItesmByItemId.ContainsKey(file)).Select(file => context.FilesAndItesmByItemId[file].FileSize);
                    UploadSettings uploadSettings = context.DestinationProvider.GetUploadSettings(executionContext, sizes.ToArray());

                    ParallelOptions parallelOptions = new ParallelOptions();
                    parallelOptions.MaxDegreeOfParallelism = uploadSettings.NumberOfThreadsToUse;

                    // Holds the file names being uploaded in this level. A name is added before
                    // its upload and removed after it.
                    ConcurrentDictionary<string, string> currentItems = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    try
                    {
                        Parallel.ForEach(context.Levels[index], parallelOptions, (currentItemId) =>
                        {
                            System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
                            watch.Start();
                            int referencesCount = 0;
                            CancellationToken cancellationToken = context.ProgressMonitor.CancellationToken;
                            cancellationToken.ThrowIfCancellationRequested();
                            // Ids in a level without an entry in FilesAndItesmByItemId have
                            // nothing to upload and are skipped without a progress step.
                            if (!context.FilesAndItesmByItemId.ContainsKey(currentItemId))
                            {
                                return;
                            }
                            IEnumerable<string> childrenFromGraph = context.Graph.GetChildren(currentItemId);
                            // Collects this item's outgoing references keyed by child id. After
                            // Distinct, ToDictionary still requires at most one reference per
                            // child id.
                            Dictionary<string, Reference> childrenFromReferences = context.AllReferences.Where(reference => reference.ParentItemId == currentItemId)
                                                                                                         .Distinct()
                                                                                                         .ToDictionary(r => r.ChildItemId, StringComparer.Ordinal);
                            IEnumerable<ReferencedItem> childrenForUpload = GetChildrenForUpload(childrenFromGraph, childrenFromReferences, newItems);

                            // Adds references from parents whose edge to this item was removed to
                            // break a cycle. Those parents must already be present in newItems.
                            ReferencedItem[] circularRefsForUpload = GetCircularRefsForUpload(currentItemId, context.RemovedCircularEdges, newItems);

                            Item sourceItem = context.FilesAndItesmByItemId[currentItemId].ProviderItem;
                            string uploadFilename = context.FilesAndItesmByItemId[currentItemId].FileName;
                            DownloadResponse downloadData = context.FilesAndItesmByItemId[currentItemId].DownloadData;

                            string fileName = Path.GetFileName(uploadFilename);
                            currentItems.TryAdd(fileName, fileName);

                            ConcurrentBag<UploadedItem> uploadedItems = new ConcurrentBag<UploadedItem>();

                            ConcurrentBag<CoreItem> createdItems = new ConcurrentBag<CoreItem>();
                            ConcurrentBag<CoreItem> updatedItems = new ConcurrentBag<CoreItem>();

                            // This flag is shared by all parallel bodies and is only ever set to
                            // true, so concurrent writes all store the same value.
                            if (!sourceItem.IsAddressable)
                            {
                                hasAtLeastOneOutsideTheConeFile = true;
                            }

                            // The default is DoesNotExist and it stays that way for unrelated
                            // providers. For related providers the batch lookup decides.
                            ExistingItemInformation existenceInformation = new ExistingItemInformation(ItemExistence.DoesNotExist, null);
                            if (providerRelationship != ProviderRelationship.SourceAndDestinationAreUnrelated)
                            {
                                RelativePath rpOnDestination = new RelativePath(context.Mappings != null ? context.Mappings.GetDestinationRelativePath(sourceItem) : sourceItem.RelativePath.Value);
                                // A destination entry whose Item is null counts as absent, the
                                // same as a path that was not returned at all.
                                if (destinationItemsExistence.TryGetValue(rpOnDestination, out Item itemOnDestination) && !itemOnDestination.IsNull)
                                {
                                    existenceInformation.Existence = ItemExistence.Exists;
                                    existenceInformation.IdIfExists = itemOnDestination.Id;
                                }
                                else
                                {
                                    existenceInformation.Existence = ItemExistence.DoesNotExist;
                                }
                            }
                            // The item is uploaded with recycleExistingFile set to false and with
                            // the version identity properties taken from its download response.
                            // The collections passed by ref give it newItems and this item's own
                            // result bags.
                            UploadSingleItemWithAnalytics(executionContext, context.SourceProvider, context.DestinationProvider, sourceItem, context.Mappings, uploadFilename, existenceInformation,
                                childrenForUpload, circularRefsForUpload, false, downloadData.VersionIdentityProperties, ref newItems, ref createdItems, ref updatedItems, ref uploadedItems);

                            // The per-item bags are merged into the shared result bags, which are
                            // the ones returned in the command result.
                            foreach (CoreItem i in createdItems)
                            {
                                createdForResult.Add(i);
                            }
                            foreach (CoreItem i in updatedItems)
                            {
                                updatedForResult.Add(i);
                            }

                            // After each upload the progress step finishes first, then the file
                            // leaves the in-flight set, then the pre-upload and bridge completion
                            // events fire, and the shell notifications come last.
                            context.ProgressMonitor.StepFinished();
                            currentItems.TryRemove(fileName, out string _);

                            context.FirePreUploadCompleted(uploadedItems);
                            FireUploadComplete(executionContext, context.SourceProvider, context.DestinationProvider, uploadedItems);

                            // Shell notifications are optional; without a notifier, created and
                            // updated items are only returned in the result.
                            if (context.ShellNotifier != null)
                            {
                                foreach (CoreItem coreItem in createdItems)
                                {
                                    context.ShellNotifier.SendCreateNotification(coreItem);
                                }
                                foreach (CoreItem coreItem in updatedItems)
                                {
                                    context.ShellNotifier.SendUpdateNotification(coreItem);
                                }
                            }
                            watch.Stop();
                            // log only file upload event by passing only the file-specific arguments
                            int totalTime = (int)watch.ElapsedMilliseconds;

                            // Counts the references whose parent is this item, for the per-file
                            // log entry.
                            context.AllReferences.ForEach(x =>
                            {
                                if (x.ParentItemId == currentItemId)
                                {
                                    referencesCount++;
                                }
                            });
                            // Running totals are passed by ref so that each file's time and count
                            // add to the session totals.
                            LogUploadFile(context, sessionId, totalTime, uploadFilename, referencesCount, ref totalUploadTime, ref totalFilesUploaded);
                        });
                    }
                    catch (Exception)
                    {
                        // On any failure, including cancellation, the session is logged with the
                        // totals gathered so far and the exception is rethrown, so later levels do
                        // not run.
                        LogUploadSession(context, sessionId, totalUploadTime, totalFilesUploaded, totalReferences);
                        throw;
                    }
                }

                // The status is always Success here, because failures leave the method through the
                // rethrow above.
                CoreCommandResult cr = new CoreCommandResult(createdForResult, updatedForResult, null, null, CommandStatus.Success, false);
                if (hasAtLeastOneOutsideTheConeFile)
                {
                    // The outside-the-cone message is posted once, after all levels, if any
                    // uploaded source item was not addressable.
                    CoreProvider.PostOutsideTheConeMessage();
                }
                LogUploadSession(context, sessionId, totalUploadTime, totalFilesUploaded, totalReferences);
                return cr;
            }

            /// <summary>
            /// Scans every removed cycle edge whose child matches the current id, comparing with
            /// current-culture case-insensitive rules. For each match it builds a reference to the
            /// parent's destination item, using the edge tag's text as the reference id. The
            /// newItems indexer throws if the parent has no entry yet.
            /// </summary>
            private static ReferencedItem[] GetCircularRefsForUpload(string currentItemId, HashSet<Edge<string>> removedCircularEdges, ConcurrentDictionary<string, Item> newItems)
            {
                List<ReferencedItem> resultList = new List<ReferencedItem>();
                foreach (Edge<string> removedCircularEdge in removedCircularEdges)
                {
                    if (removedCircularEdge.Child.Equals(currentItemId, StringComparison.CurrentCultureIgnoreCase))
                    {
                        string strTag = removedCircularEdge.Tag?.ToString();
                        ReferencedItem circularRefForUpload = new ReferencedItem(newItems[removedCircularEdge.Parent], strTag, false);
                        resultList.Add(circularRefForUpload);
                    }
                }
                return resultList.ToArray();
            }

            /// <summary>
            /// Uploads one item without mappings and with a fresh newItems map, so the children and
            /// circular references passed in must already hold destination items. Upload statistics
            /// come from the local file.
            /// </summary>
            public static CoreCommandResult UploadSingleItem(CoreExecutionContext executionContext, ICoreProvider sourceProvider, ICoreProvider destinationProvider, Item sourceItem, ExistingItemInformation itemExistence,
                string uploadFileName, IEnumerable<ReferencedItem> childrenForUpload, IEnumerable<ReferencedItem> circularReferencesToUploadedItem, bool recycleExistingFile,
                KeyValuePair[] propertiesForUploadedFile)
            {
                ConcurrentDictionary<string, Item> newItems = new ConcurrentDictionary<string, Item>(StringComparer.OrdinalIgnoreCase);

                ConcurrentBag<CoreItem> createdForResult = new ConcurrentBag<CoreItem>();
                ConcurrentBag<CoreItem> updatedForResult = new ConcurrentBag<CoreItem>();
                ConcurrentBag<UploadedItem> uploadedItems = new ConcurrentBag<UploadedItem>();

                UploadSingleItemWithAnalytics(executionContext,
                  sourceProvider,
                  destinationProvider,
                  sourceItem,
                  null,
                  uploadFileName,
                  itemExistence,
                  childrenForUpload,
                  circularReferencesToUploadedItem,
                  recycleExistingFile,
                  propertiesForUploadedFile,
                  ref newItems,
                  ref createdForResult,
                  ref updatedForResult,
                  ref uploadedItems);

                CoreCommandResult cr = new CoreCommandResult(createdForResult, updatedForResult, null, null, CommandStatus.Success, false);
                // Statistics are filled only when the upload file exists on disk: one file, with
                // its length in bytes.
                FileInfo fileInfo = new FileInfo(uploadFileName);
                if (fileInfo.Exists)
                {
                    cr.Statistics.TotalNumberOfFiles = 1;
                    cr.Statistics.TotalNumberOfBytesToTransfer = fileInfo.Length;
                }

                // Only the bridge completion event fires here; unlike UploadItems, no pre-upload
                // event or shell notification is sent.
                FireUploadComplete(executionContext, sourceProvider, destinationProvider, uploadedItems);

                return cr;
            }

            /// <summary>
            /// Passes the uploaded items to the bridge the source provider selects for uploads to
            /// this destination. Nothing happens when the source is offline, and a null selection
            /// or a null bridge is skipped through the null-conditional call.
            /// </summary>
            internal static void FireUploadComplete(CoreExecutionContext executionContext, ICoreProvider sourceProvider, ICoreProvider destinationProvider, ConcurrentBag<UploadedItem> items)
            {
                if (sourceProvider.Facilities.ConnectivityManager.ConnectivityState == Melvitia.Common.Utilities.Net.ConnectivityState.Offline)
                {
                    return;
                }
                ProviderRelationship providerRelationship = GetProviderRelationship(sourceProvider, destinationProvider);

                SelectedBridgeWithProviderInformation selectedBridge = sourceProvider.SelectBridge(executionContext, destinationProvider, BridgeOperation.Upload);
                selectedBridge?.Bridge?.UploadCompleted(executionContext.ToHostViewsContext(), selectedBridge.SourceBridgeProvider, selectedBridge.DestinationBridgeProvider, providerRelationship, items.ToArray());
            }
        }
    }
}
