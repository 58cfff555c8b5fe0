/*
 * Builds reference graphs of items, decides for each file matched between a primary provider and a
 * workspace which side wins and whether it must be transferred, and reports open files to the
 * workspace monitor. CoreItemGraphGatherer turns the references gathered for one item into a small
 * graph of ItemGraphNode vertices, flagging broken and non-addressable references. Because
 * ItemGraphNode equality depends only on a normalized path, nodes from separate graphs and from
 * both sides line up by file. CoreItemGraphDecider must have SetItemCache called with both sides'
 * nodes, then UseGraphForNode returns a node with a direction for each matched pair and records
 * transfer needs by path. SendOpenMessagesForItems walks the levels of the combined graph, passing
 * opening process ids down to referenced items, before notifying the monitor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Server.Core.WorkspaceMonitor;
using Comets = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using H = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using RelativePath = Autodesk.Common.IO.RelativePath;

namespace Melvitia.Server.Core.Providers
{


    internal sealed partial class CoreProvider
    {
        internal static partial class CoreSyncHelper
        {
            /// <summary>
            /// Calls <see cref="IMelvitiaWorkspaceMonitor.FileIncludedInSyncOpen(ICoreProvider, string, int)"/> for each open item. The graph needs to go from low to high levels,
            /// which is opposite the order of the levels in <see cref="LevelsAndRemovedEdges.Levels"/>.
            /// </summary>
            private static void SendOpenMessagesForItems(ICoreProvider primaryProvider, IEnumerable<CoreItem> topLevelItem,
                IReadOnlyGraph<GraphCombineResult<ItemGraphNode>> graph, Levels<GraphCombineResult<ItemGraphNode>> levels)
            {
                // Only items with an OpeningProcessId become keys, each mapped to its id; keys
                // compare ignoring case, and ToDictionary throws if two open items have paths that
                // differ only by case.
                var paths = topLevelItem.Where(i => i.OpeningProcessId != null)
                    .ToDictionary(x => x.RelativePath.Value, x => x.OpeningProcessId.GetNonNullOrThrow(nameof(x.OpeningProcessId), nameof(SendOpenMessagesForItems)),
                        StringComparer.OrdinalIgnoreCase);

                // Looping through the levels from high level to low level is important. If an item is open and another item references it, the referencing item is not
                // open, per the psuedo code in MelvitiaWorkspaceMonitor.FileIncludedInSyncOpen and Melvitia Catalyst does not consider the referencing item to be open. It
                // will open the items (lower files) first and then check for the higher level ones to be open. Also, if we call FileIncludedInSyncOpen with the referencing
                // item first, the code in FileIncludedInSyncOpen will set the referencing items to be open (because we know it is included in sync open) and the referenced
                // item will never get set to open because we only call that method for open items.

                // The levels are setup in order from low to high as we traverse down the graph. See the comment in computing the levels to see why that is.
                for (var i = levels.LevelCount - 1; i >= 0; i--)
                {
                    // The loop starts at the last level index, LevelCount - 1.
                    foreach (var node in levels[i])
                    {
                        // node.Item is the ItemGraphNode wrapped by the combined graph result; its
                        // path is matched against the keys taken from the open items.
                        var path = node.Item.RelativePathOfItem;
                        // Only nodes already in the map pass their id on. A path added here for a
                        // child is checked again when its own level is visited, so an id keeps
                        // spreading down a chain only while each child sits at a lower level index
                        // than its parent.
                        if (paths.ContainsKey(path))
                        {
                            foreach (var nodeChild in graph.GetChildren(node))
                            {
                                // Each child of an open node is marked open with the parent's
                                // process id. A child already in the map is overwritten, so with
                                // two open parents the one visited last wins. Example: if A is
                                // opened by process 7 and references B, B is also sent with 7.
                                paths[nodeChild.Item.RelativePathOfItem] = paths[path];
                            }
                        }
                    }
                }

                // The monitor comes from the primary provider's facilities, and it is called with
                // the primary provider even for paths added as children.
                var citeWsMonitor = primaryProvider.Facilities.MelvitiaWorkspaceMonitor;
                // Calls happen after the level walk, once per key, in the dictionary's enumeration
                // order; the level order above only decides which paths and ids end up in the map.
                foreach (var path in paths)
                {
                    citeWsMonitor.FileIncludedInSyncOpen(primaryProvider, path.Key, path.Value);
                }
            }

            /// <summary>
            /// Helper class for computing levels and doing fake-break of cycles in dependent graph scenarios.
            /// </summary>
            internal class LevelsAndRemovedEdges
            {
                /// <summary>
                /// Both arguments are checked with IsNotNull before being stored. The instance only
                /// carries the computed levels together with the set of edges taken out of the
                /// graph, and it does not copy either collection.
                /// </summary>
                public LevelsAndRemovedEdges(Levels<GraphCombineResult<ItemGraphNode>> levels,
                        HashSet<Edge<GraphCombineResult<ItemGraphNode>>> removedEdges)
                {
                    levels.IsNotNull(nameof(levels));
                    removedEdges.IsNotNull(nameof(removedEdges));
                    Levels = levels;
                    RemovedEdges = removedEdges;
                }
                public Levels<GraphCombineResult<ItemGraphNode>> Levels { get; }
                public HashSet<Edge<GraphCombineResult<ItemGraphNode>>> RemovedEdges { get; }
            }

            /// <summary>
            /// Vertex of the item reference graph: an item, the provider it came from and its path,
            /// plus flags set while gathering and deciding. Equality and hashing use only the path,
            /// so two nodes built separately for the same file are treated as the same vertex.
            /// </summary>
            internal class ItemGraphNode
            {
                private readonly ICoreProvider _sourceProvider;
                private readonly H.Item _item;

                /// <summary>
                /// HasNonAddressableReferences always starts false; it is set afterwards, either by
                /// the gatherer or through an object initializer in the decider.
                /// </summary>
                public ItemGraphNode(H.Item item, ICoreProvider sourceProvider, RelativePath relativePathOfItem, bool hasBrokenReferences, bool isABrokenChild, bool shouldRecycleLocalFile = false)
                {
                    _item = item;
                    _sourceProvider = sourceProvider;
                    HasBrokenReferences = hasBrokenReferences;
                    HasNonAddressableReferences = false;
                    IsABrokenChild = isABrokenChild;
                    ShouldRecycleLocalFile = shouldRecycleLocalFile;
                    RelativePathOfItem = relativePathOfItem;
                }

                public H.Item Item => _item;

                public ICoreProvider Provider => _sourceProvider;

                /// <summary>
                /// Only the parent items who directly reference a moved path will have their <see cref="HasBrokenReferences"/> set to true.
                /// </summary>
                public bool HasBrokenReferences { get; set; }

                /// <summary>
                /// If an item in a chain of reference has a cloaked or otherwise non addressable reference, all items up the chain will have this set to true.
                /// </summary>
                public bool HasNonAddressableReferences { get; set; }

                /// <summary>
                /// The decider sets this from its result, which is true only for a conflict under
                /// the prefer-primary rule.
                /// </summary>
                public bool ShouldRecycleLocalFile { get; set; }

                /// <summary>
                /// Leave this public until there is a better way to get CoreItem from an ItemGraphNode.
                /// </summary>
                public RelativePath RelativePathOfItem { get; }

                /// <summary>
                /// A missing node wraps a null item, such as the placeholder child the gatherer
                /// adds for a reference whose file was not found.
                /// </summary>
                public bool IsMissing => _item.IsNull;

                /// <summary>
                /// Set on a child vertex whose reference from its parent changed path or could not
                /// be resolved.
                /// </summary>
                public bool IsABrokenChild { get; set; }

                /// <summary>
                /// Hashes RelativePathOfItem trimmed of backslashes and upper-cased, as Equals
                /// compares it; nodes with no path all hash to 0.
                /// </summary>
                public override int GetHashCode()
                {
                    if (RelativePathOfItem == null || RelativePathOfItem.Value == null)
                    {
                        return 0;
                    }

                    return RelativePathOfItem.Value.Trim('\\').ToUpperInvariant().GetHashCode();
                }

                /// <summary>
                /// Nodes match on the path with leading and trailing backslashes trimmed, ignoring
                /// case, so "\Folder\A.dat\" equals "folder\a.dat". Two nodes with no path are
                /// equal, and a node with a path never equals one without. This agrees with
                /// GetHashCode, which upper-cases the same trimmed text.
                /// </summary>
                public override bool Equals(object obj)
                {
                    if (ReferenceEquals(this, obj))
                    {
                        return true;
                    }

                    if (!(obj is ItemGraphNode other))
                    {
                        return false;
                    }

                    if (other.RelativePathOfItem == null && RelativePathOfItem == null)
                    {
                        return true;
                    }

                    if (other.RelativePathOfItem == null || RelativePathOfItem == null)
                    {
                        return false;
                    }

                    var myPath = RelativePathOfItem.Value.Trim('\\');
                    var otherPath = other.RelativePathOfItem.Value.Trim('\\');

                    return myPath.Equals(otherPath, StringComparison.OrdinalIgnoreCase);
                }
            }

            /// <summary>
            /// Builds, one item at a time, a graph of that item and the items it references, using
            /// the provider's reference gatherer. Every item it meets is remembered by path. Any
            /// reference error, or any missing file outside the root, sets HasReferenceErrors, and
            /// the flag stays true once set.
            /// </summary>
            internal class CoreItemGraphGatherer : IGraphGatherer<ItemGraphNode>
            {
                private readonly ICoreProvider _coreProvider;
                /// <summary>
                /// Path-to-item map shared by all GetGraph calls on this instance, ignoring case;
                /// TryAdd keeps the first item seen for each path.
                /// </summary>
                private readonly ConcurrentDictionary<string, H.Item> _items;
                private readonly CoreExecutionContext _executionContext;

                public CoreItemGraphGatherer(CoreExecutionContext executionContext, ICoreProvider coreProvider)
                {
                    _coreProvider = coreProvider;
                    _items = new ConcurrentDictionary<string, H.Item>(StringComparer.OrdinalIgnoreCase);
                    _executionContext = executionContext;
                    HasReferenceErrors = false;
                }

                public bool HasReferenceErrors { get; private set; }

                /// <summary>
                /// Returns null for a node whose item is null, so missing files contribute no
                /// graph. Otherwise the returned graph always contains the node itself.
                /// </summary>
                public Graph<ItemGraphNode> GetGraph(ItemGraphNode node)
                {
                    if (node == null)
                    {
                        throw new ArgumentNullException(nameof(node));
                    }

                    if (node.Item.IsNull)
                    {
                        return null;
                    }

                    _items.TryAdd(node.RelativePathOfItem, node.Item);

                    // A non-null provider of any type other than CoreProvider makes this cast
                    // throw.
                    var coreProvider = (CoreProvider)_coreProvider;
                    var referenceGatherer = CoreReferenceGatherer.GetReferenceGatherer(_coreProvider, CoreProvider.GetPrimaryProvider(_coreProvider));
                    var nodeCoreItem = CoreItemFactory.CreateCoreItem(_coreProvider, node.Item);
                    var prefixOverrides = new Dictionary<RelativePath, RelativePath>();
                    string inventorProjectFile = null;
                    var isWorkspace = false;

                    // Only providers with WorkspaceFor set get a project file and path-prefix
                    // overrides for the gather, and only those providers go on to add missing
                    // references further down.
                    if (coreProvider.WorkspaceFor != null)
                    {
                        inventorProjectFile = coreProvider.WorkspaceFor.GetInventorProjectFile(_executionContext, new RelativePath(nodeCoreItem.RelativePath), new[] {Path.GetExtension(nodeCoreItem.RelativePath)}, true);
                        var prefixOverrideComputer = new PrefixOverrideComputer(coreProvider.WorkspaceFor);
                        prefixOverrides = prefixOverrideComputer.ComputePrefixOverride(new[] {nodeCoreItem}, null);
                        isWorkspace = true;
                    }

                    // References are gathered for this single item. The result carries
                    // parent-child references, missing references, errors and every item by id.
                    var refResult = referenceGatherer.GatherReferences(_executionContext, new[] {nodeCoreItem}, prefixOverrides, inventorProjectFile);

                    var dependentGraph = new Graph<ItemGraphNode>();

                    // Local function shared by found and missing references. It caches both items,
                    // adds a parent vertex and a child vertex, and joins them with an edge named
                    // by the reference id. A changed path marks the root node and the parent as
                    // broken and the child as a broken child. A non-addressable child that is not
                    // known to be in the target cone marks both the root node and the parent.
                    void AddToGraphAndCache(H.Item childItem, H.Item parentItem, H.RelativePath childItemRelativePath,
                        H.RelativePath parentItemRelativePath, bool hasPathChanged, string referenceId, bool isChildPathKnownToBeInTargetCone)
                    {
                        _items.TryAdd(childItemRelativePath, childItem);
                        _items.TryAdd(parentItemRelativePath, parentItem);

                        if (!childItem.IsAddressable && !isChildPathKnownToBeInTargetCone)
                        {
                            // The root node is flagged even when the non-addressable child belongs
                            // to a deeper parent, so the flag reaches the top of the chain.
                            node.HasNonAddressableReferences = true;
                        }

                        var parentGraphNode = dependentGraph.AddVertex(new ItemGraphNode(parentItem, _coreProvider,
                            new RelativePath(parentItemRelativePath.Value), false, false));
                        var childGraphNode =
                            dependentGraph.AddVertex(new ItemGraphNode(childItem, _coreProvider, new RelativePath(childItemRelativePath.Value), false, false));
                        if (hasPathChanged)
                        {
                            node.HasBrokenReferences = true;
                            parentGraphNode.HasBrokenReferences = true;
                            childGraphNode.IsABrokenChild = true;
                        }

                        if (!childItem.IsAddressable && !isChildPathKnownToBeInTargetCone)
                        {
                            parentGraphNode.HasNonAddressableReferences = true;
                        }

                        dependentGraph.AddEdge(parentGraphNode, childGraphNode, referenceId);
                    }

                    // Added first so that a node with no references still yields a graph with one
                    // vertex.
                    dependentGraph.AddVertex(node);

                    if (refResult.ReferenceErrors != null && refResult.ReferenceErrors.Any())
                    {
                        HasReferenceErrors = true;
                    }

                    // Both ends of a reference must be present in AllItemsById; a missing id
                    // throws instead of leaving half an edge.
                    foreach (var reference in refResult.ItemReferences)
                    {
                        if (!refResult.AllItemsById.TryGetValue(reference.ChildItemId, out var childItem))
                        {
                            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture,
                                "Node '{0}' is missing from the graph.", reference.ChildItemId));
                        }

                        if (!refResult.AllItemsById.TryGetValue(reference.ParentItemId, out var parentItem))
                        {
                            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture,
                                "Node '{0}' is missing from the graph.", reference.ParentItemId));
                        }

                        AddToGraphAndCache(childItem, parentItem, childItem.RelativePath, parentItem.RelativePath,
                            reference.HasPathChanged, reference.ReferenceId, false);
                    }

                    // Without a workspace, missing references are ignored and no placeholder
                    // children are added.
                    if (!isWorkspace)
                    {
                        return dependentGraph;
                    }

                    foreach (var missingReference in refResult.MissingReferences)
                    {
                        var missingChildPath = missingReference.MissingChildPath;
                        var prefix = coreProvider.Root.Id;
                        // Missing paths outside the provider root cannot be made relative, so they
                        // only set HasReferenceErrors and are skipped.
                        if (!Autodesk.Common.IO.Directory.IsDescendentOf(missingChildPath.Value, prefix, true))
                        {
                            HasReferenceErrors = true;
                            continue;
                        }

                        var relativeDbMissingChildPath = Autodesk.Common.IO.Directory.RelativePathFromFullPath(prefix, missingChildPath.Value);
                        if (!refResult.AllItemsById.TryGetValue(missingReference.ParentItemId, out var parentItem))
                        {
                            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture,
                                "Node '{0}' is missing from the graph.", missingReference.ParentItemId));
                        }

                        // The missing child becomes a null item at its root-relative path.
                        // hasPathChanged is passed as true, so the parent and the root are flagged
                        // broken. The in-cone flag keeps the null item from counting as
                        // non-addressable.
                        AddToGraphAndCache(H.Item.Null, parentItem, relativeDbMissingChildPath, parentItem.RelativePath, true, missingReference.ReferenceId, true);
                    }

                    return dependentGraph;
                }
            }

            internal partial class CoreItemGraphDecider : IGraphDecider<ItemGraphNode>, IAssociater<ItemGraphNode>
            {
                private readonly ICoreProvider _providerPrimary;
                private readonly ICoreProvider _providerWorkspace;
                /// <summary>
                /// Which side of each associated pair (Left or Right) belongs to the workspace.
                /// UseGraphForNode maps a decided direction back to an item and a provider through
                /// this field and _primaryDirection.
                /// </summary>
                private readonly UseGraph _workspaceDirection;
                private readonly UseGraph _primaryDirection;
                /// <summary>
                /// Chooses between the prefer-primary and choose-workspace rules in
                /// ResultFromLocalState.
                /// </summary>
                private readonly SyncGraphDecisionAlgorithm _decisionAlgorithm;
                private readonly SelectedBridgeWithProviderInformation _bridge;
                private readonly ConcurrentDictionary<string, H.Item> _workspaceItems;
                private readonly ConcurrentDictionary<string, H.Item> _providerItems;
                /// <summary>
                /// Filled by UseGraphForNode with each decided path and whether its file must be
                /// transferred; keys ignore case.
                /// </summary>
                private readonly ConcurrentDictionary<string, bool> _requiresTransfer;
                private readonly CoreExecutionContext _executionContext;
                /// <summary>
                /// Paths whose direction is fixed in advance. These paths skip every other check
                /// and are always transferred.
                /// </summary>
                private readonly IDictionary<string, UseGraph> _preComputedResults;
                /// <summary>
                /// Node caches keyed by RelativePath and filled by SetItemCache; the primary cache
                /// gains fetched entries for workspace-only paths.
                /// </summary>
                private readonly Dictionary<RelativePath, ItemGraphNode> _workspaceItemCache = new Dictionary<RelativePath, ItemGraphNode>();
                private readonly Dictionary<RelativePath, ItemGraphNode> _primaryItemCache = new Dictionary<RelativePath, ItemGraphNode>();

                internal CoreItemGraphDecider(CoreExecutionContext executionContext, SelectedBridgeWithProviderInformation bridge, IDictionary<string, UseGraph> preComputedResults,
                    ICoreProvider providerPrimary, UseGraph primaryDirection, ICoreProvider providerWorkspace, UseGraph workspaceDirection, SyncGraphDecisionAlgorithm decisionAlgorithm)
                {
                    _bridge = bridge;
                    _providerPrimary = providerPrimary;
                    _providerWorkspace = providerWorkspace;
                    _workspaceDirection = workspaceDirection;
                    _primaryDirection = primaryDirection;
                    _executionContext = executionContext;
                    _workspaceItems = new ConcurrentDictionary<string, H.Item>(StringComparer.OrdinalIgnoreCase);
                    _providerItems = new ConcurrentDictionary<string, H.Item>(StringComparer.OrdinalIgnoreCase);
                    _requiresTransfer = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
                    _decisionAlgorithm = decisionAlgorithm;
                    // With no precomputed results, an empty case-insensitive map is used, so
                    // lookups never need a null check. A map passed in keeps its own comparer.
                    if (preComputedResults == null)
                    {
                        _preComputedResults = new Dictionary<string, UseGraph>(StringComparer.OrdinalIgnoreCase);
                    }
                    else
                    {
                        _preComputedResults = preComputedResults;
                    }
                }

                public ConcurrentDictionary<string, H.Item> ItemsFromWorkspaceByRelativePath => _workspaceItems;

                public ConcurrentDictionary<string, H.Item> ItemsFromProviderByRelativePath => _providerItems;

                public ConcurrentDictionary<string, bool> RequiresTransferByRelativePath => _requiresTransfer;

                /// <summary>
                /// Decides, for a pair of matched nodes from the two graphs, which side wins and
                /// whether the file moves. The checks run in this order: a precomputed direction, a
                /// pending upload when a workspace item is present, both items missing, and finally
                /// the bridge's local state comparing the two items.
                /// </summary>
                public NodeWithDecision<ItemGraphNode> UseGraphForNode(AssociatedItems<ItemGraphNode> node)
                {
                    if (node == null)
                    {
                        throw new ArgumentNullException(nameof(node));
                    }

                    // Both sides must be present, and a null side throws. A side can still wrap a
                    // null item when the file exists on only one side.
                    var nodeToUse = node.RightItem.GetNonNullOrThrow(nameof(node.RightItem), nameof(UseGraphForNode)).Item;
                    var nodeToCompare = node.LeftItem.GetNonNullOrThrow(nameof(node.LeftItem), nameof(UseGraphForNode)).Item;

                    H.Item sourceOfTruthItem;
                    H.Item intermediateItem;

                    // Example: with _primaryDirection Right, the right item is the source of truth
                    // and the left item is the intermediate, workspace-side item.
                    if (_primaryDirection == UseGraph.Right)
                    {
                        sourceOfTruthItem = nodeToUse;
                        intermediateItem = nodeToCompare;
                    }
                    else
                    {
                        sourceOfTruthItem = nodeToCompare;
                        intermediateItem = nodeToUse;
                    }

                    // Uses the left side's path, falling back to the right side's when the left
                    // one converts to null. This path keys the precomputed map, the upload check
                    // and _requiresTransfer.
                    var relativePath = (string) node.LeftItem.RelativePathOfItem ?? node.RightItem.RelativePathOfItem;

                    var hasBrokenReferences = node.RightItem.HasBrokenReferences || node.LeftItem.HasBrokenReferences;
                    var hasNonAddressableReferences = node.RightItem.HasNonAddressableReferences || node.LeftItem.HasNonAddressableReferences;

                    ResultDirectionAndShouldTransfer result;
                    if (_preComputedResults.ContainsKey(relativePath))
                    {
                        result = new ResultDirectionAndShouldTransfer(_preComputedResults[relativePath], true, false);
                    }
                    else if (!intermediateItem.IsNull && CoreDownloadFilter.PotentialUploadListContainsPath(_providerPrimary, new RelativePath(relativePath), _executionContext.TaskId))
                    {
                        // A workspace item whose path is in the primary provider's potential
                        // upload list for this task keeps the workspace side and is not
                        // transferred.
                        result = new ResultDirectionAndShouldTransfer(_workspaceDirection, false, false);
                    }
                    else if (intermediateItem.IsNull && sourceOfTruthItem.IsNull)
                    {
                        // Neither side has an item, so there is nothing to compare or move.
                        result = new ResultDirectionAndShouldTransfer(_workspaceDirection, false, false);
                    }
                    else
                    {
                        // The local state call receives both items as given. someRealItem only
                        // supplies a non-null item for the open-file and downloadable checks in
                        // the prefer-primary rule.
                        var someRealItem = sourceOfTruthItem;
                        if (sourceOfTruthItem.IsNull)
                        {
                            someRealItem = intermediateItem;
                        }

                        var localState = _bridge.Bridge.GetLocalState(_executionContext.ToHostViewsContext(), _bridge.SourceBridgeProvider,
                            sourceOfTruthItem, _bridge.DestinationBridgeProvider,
                            intermediateItem);
                        result = ResultFromLocalState(localState, someRealItem, hasBrokenReferences);
                    }

                    // Defaults to the workspace side. When the decided direction equals the
                    // primary direction, the source-of-truth item, the primary provider and the
                    // right side's broken-child flag are used instead. Example: under
                    // PreferPrimary, state Modified gives the workspace direction, so the
                    // workspace item and provider are kept.
                    var itemToUse = intermediateItem;
                    var providerToUse = _providerWorkspace;
                    var resultBrokenChild = node.LeftItem.IsABrokenChild;
                    if (result.ResultDirection == _primaryDirection)
                    {
                        itemToUse = sourceOfTruthItem;
                        providerToUse = _providerPrimary;
                        resultBrokenChild = node.RightItem.IsABrokenChild;
                    }

                    // Recorded for every decided node, replacing any earlier entry for the same
                    // path.
                    _requiresTransfer[relativePath] = result.ShouldTransfer;
                    return new NodeWithDecision<ItemGraphNode>(
                        new ItemGraphNode(itemToUse, providerToUse, new RelativePath(relativePath), hasBrokenReferences, resultBrokenChild, result.ShouldRecycleLocalFile)
                        {
                            HasNonAddressableReferences = hasNonAddressableReferences
                        }, result.ResultDirection);
                }

                /// <summary>
                /// Prefer-primary rule. Unchanged local copies (Cached, Stale, NotCached) and
                /// conflicts take the primary side. Local edits (Modified, New) take the workspace
                /// side and transfer. Error takes the workspace side unless references are broken,
                /// and neither Error nor NotApplicable transfers.
                /// </summary>
                private ResultDirectionAndShouldTransfer ResultFromLocalStatePreferPrimary(Comets.Bridges.LocalState localState, H.Item sourceItem, bool hasBrokenReferences)
                {
                    UseGraph resultDirection;
                    var shouldTransfer = true;
                    var shouldRecycleLocalFile = false;

                    // Whether the file is open in the workspace provider, as the monitor reports
                    // it. This suppresses transfer for primary-side results and, further down,
                    // forces the workspace direction.
                    var isWorkspaceTransient = _providerPrimary.Facilities.MelvitiaWorkspaceMonitor.IsFileOpened(_providerWorkspace, sourceItem.RelativePath);

                    switch (localState)
                    {
                        case Comets.Bridges.LocalState.Cached:
                        case Comets.Bridges.LocalState.Stale:
                        case Comets.Bridges.LocalState.NotCached:
                            resultDirection = _primaryDirection;

                            shouldTransfer = !isWorkspaceTransient;

                            // Only an explicit false blocks the download; the open-file check
                            // above may already have cleared it.
                            if (sourceItem.IsDownloadable == false)
                            {
                                shouldTransfer = false;
                            }

                            break;
                        case Comets.Bridges.LocalState.Modified:
                        case Comets.Bridges.LocalState.New:
                            resultDirection = _workspaceDirection;
                            shouldTransfer = true;
                            break;
                        case Comets.Bridges.LocalState.NotApplicable:
                            resultDirection = _workspaceDirection;
                            shouldTransfer = false;
                            break;
                        case Comets.Bridges.LocalState.Error:
                            resultDirection = _workspaceDirection;
                            if (hasBrokenReferences)
                            {
                                resultDirection = _primaryDirection;
                            }

                            shouldTransfer = false;
                            break;
                        case Comets.Bridges.LocalState.Conflict:
                            resultDirection = _primaryDirection;
                            // The primary version wins, and the conflicting local file is marked
                            // to be recycled.
                            shouldRecycleLocalFile = true;
                            shouldTransfer = !isWorkspaceTransient;
                            break;
                        default:
                            resultDirection = _primaryDirection;
                            shouldTransfer = !isWorkspaceTransient;
                            break;
                    }

                    // In Catalyst, we compare both sides of the tree to see what needs to be transfered, but items that are in the Transient Workspace
                    // will not be opened in Catalyst. We can't know what local state we should have when determining local state, so fake it out here and always
                    // sync to the Workspace when we're dealing with Transient Workspaces. This ends up being a sync to Transient Workspace
                    if (isWorkspaceTransient)
                    {
                        // Only the direction is overridden; shouldTransfer keeps the value set in
                        // the switch. Example: Cached and open gives the workspace direction with
                        // no transfer, while Modified and open gives the workspace direction with
                        // transfer.
                        resultDirection = _workspaceDirection;
                    }

                    return new ResultDirectionAndShouldTransfer(resultDirection, shouldTransfer, shouldRecycleLocalFile);
                }

                /// <summary>
                /// Choose-workspace rule: every state keeps the workspace side and transfers, with
                /// three exceptions. NotCached takes the primary side without transfer, and Error
                /// or NotApplicable stay on the workspace side without transfer. The local file is
                /// never recycled.
                /// </summary>
                private ResultDirectionAndShouldTransfer ResultFromLocalStateChooseWorkspace(Comets.Bridges.LocalState localState)
                {
                    var resultDirection = _workspaceDirection;
                    var shouldTransfer = true;

                    switch (localState)
                    {
                        case Comets.Bridges.LocalState.NotCached:
                            resultDirection = _primaryDirection;
                            shouldTransfer = false;
                            break;
                        case Comets.Bridges.LocalState.Error:
                        case Comets.Bridges.LocalState.NotApplicable:
                            shouldTransfer = false;
                            break;
                    }

                    var shouldRecycleLocalFile = false;
                    return new ResultDirectionAndShouldTransfer(resultDirection, shouldTransfer, shouldRecycleLocalFile);
                }

                /// <summary>
                /// Any algorithm value other than the two handled here throws
                /// InvalidOperationException.
                /// </summary>
                private ResultDirectionAndShouldTransfer ResultFromLocalState(Comets.Bridges.LocalState localState, H.Item sourceItem, bool hasBrokenReferences)
                {
                    switch (_decisionAlgorithm)
                    {
                        case SyncGraphDecisionAlgorithm.PreferPrimary:
                            return ResultFromLocalStatePreferPrimary(localState, sourceItem, hasBrokenReferences);
                        case SyncGraphDecisionAlgorithm.ChooseWorkspace:
                            return ResultFromLocalStateChooseWorkspace(localState);
                        default:
                            throw new InvalidOperationException("Unexpected SyncGraphDecisionAlgorithm");
                    }
                }

                /// <summary>
                /// Null inputs count as empty. The primary side is cached before the workspace side
                /// because caching workspace nodes looks up _primaryItemCache to find paths with no
                /// primary node. Reversing the order would treat every workspace path as missing
                /// and fetch them all.
                /// </summary>
                public void SetItemCache(IEnumerable<ItemGraphNode> leftNodes, IEnumerable<ItemGraphNode> rightNodes)
                {
                    if (leftNodes == null)
                    {
                        leftNodes = Enumerable.Empty<ItemGraphNode>();
                    }

                    if (rightNodes == null)
                    {
                        rightNodes = Enumerable.Empty<ItemGraphNode>();
                    }

                    if (_primaryDirection == UseGraph.Left)
                    {
                        CachePrimaryItemsFromItemGraphNodes(leftNodes);
                        CacheWorkspaceItemsFromItemGraphNodes(rightNodes);
                    }
                    else
                    {
                        CacheWorkspaceItemsFromItemGraphNodes(leftNodes);
                        CachePrimaryItemsFromItemGraphNodes(rightNodes);
                    }
                }

                private void CachePrimaryItemsFromItemGraphNodes(IEnumerable<ItemGraphNode> nodes)
                {
                    foreach (var node in nodes)
                    {
                        // A later node with the same path replaces an earlier one.
                        _primaryItemCache[new RelativePath(node.RelativePathOfItem)] = node;
                    }
                }

                private void CacheWorkspaceItemsFromItemGraphNodes(IEnumerable<ItemGraphNode> nodes)
                {
                    // Collected so that all workspace paths lacking a primary node are fetched in
                    // a single provider call.
                    var missingPrimaryPaths = new List<RelativePath>();
                    foreach (var node in nodes)
                    {
                        var relativePath = new RelativePath(node.RelativePathOfItem);
                        _workspaceItemCache[relativePath] = node;
                        if (!_primaryItemCache.ContainsKey(relativePath))
                        {
                            missingPrimaryPaths.Add(relativePath);
                        }
                    }

                    CacheProviderItemsByPaths(missingPrimaryPaths);
                }

                /// <summary>
                /// Looks up the given paths in the primary provider and fills _primaryItemCache.
                /// Paths the provider does not return get a node with a default item, so every
                /// requested path ends up with a primary entry.
                /// </summary>
                private void CacheProviderItemsByPaths(IEnumerable<RelativePath> relativePaths)
                {
                    if (relativePaths == null || !relativePaths.Any())
                    {
                        return;
                    }

                    // Paths that differ only by case are sent to the provider once.
                    var hostViewsPaths = relativePaths.Select(r => r.Value).Distinct(StringComparer.OrdinalIgnoreCase)
                        .Select(p => new Comets.RelativePath(p)).ToArray();
                    // Returned items are keyed by their own path, so they can be matched against
                    // the requested paths.
                    var itemsByRelativePathFromProvider =
                        _providerPrimary.GetItemsByPaths(_executionContext, hostViewsPaths).ToDictionary(x => new RelativePath(x.RelativePath));
                    foreach (var path in relativePaths)
                    {
                        if (itemsByRelativePathFromProvider.ContainsKey(path))
                        {
                            _primaryItemCache[path] = new ItemGraphNode(itemsByRelativePathFromProvider[path], _providerPrimary, path,
                                false, false);
                        }
                        else
                        {
                            // Example: if "A.dat" is returned and "B.dat" is not, A gets a node
                            // with the found item and B gets a node wrapping default(Comets.Item).
                            _primaryItemCache[path] = new ItemGraphNode(default(Comets.Item), _providerPrimary, path, false,
                                false);
                        }
                    }
                }
            }
        }

    }
}
