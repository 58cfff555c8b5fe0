using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Algorithms.Graphs;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using RelativePath = Autodesk.Common.IO.RelativePath;

namespace Melvitia.Server.Core.Providers
{
    sealed partial class CoreProvider
    {
        internal static partial class CoreSyncHelper
        {
            /// <summary>
            /// The sync itself, run inside the progress job: the reference graphs of the top-level
            /// items on both providers are combined node by node (the decider picks the side of
            /// each item, primary on the left, workspace on the right), sorted into levels and
            /// transferred level by level.
            /// </summary>
            private static CoreSyncResult Sync(CoreExecutionContext executionContext, ICoreProvider primaryProvider,
                ICoreProvider workspaceProvider, IEnumerable<CoreItem> topLevelItemsToSync, SyncType syncType,
                SyncReportingVerbiage reportingVerbiage, SyncGraphDecisionAlgorithm decisionAlgorithm,
                bool forceUploadOfTopLevelItems, CoreProgressMonitor progressMonitor)
            {
                var bridge = primaryProvider.SelectBridge(executionContext, workspaceProvider, BridgeOperation.GetLocalState);

                // Forced top-level items take the workspace side without asking the bridge.
                var preComputedResults = forceUploadOfTopLevelItems
                    ? topLevelItemsToSync.GroupBy(i => (string)i.RelativePath, StringComparer.OrdinalIgnoreCase)
                        .ToDictionary(g => g.Key, _ => UseGraph.Right, StringComparer.OrdinalIgnoreCase)
                    : null;
                var decider = new CoreItemGraphDecider(executionContext, bridge, preComputedResults,
                    primaryProvider, UseGraph.Left, workspaceProvider, UseGraph.Right, decisionAlgorithm);
                var gatherers = new Dictionary<UseGraph, CoreItemGraphGatherer>
                {
                    [UseGraph.Left] = new CoreItemGraphGatherer(executionContext, primaryProvider),
                    [UseGraph.Right] = new CoreItemGraphGatherer(executionContext, workspaceProvider),
                };

                var combinedGraph = new Graph<GraphCombineResult<ItemGraphNode>>();
                var roots = new List<ItemGraphNode>();
                foreach (var item in topLevelItemsToSync)
                {
                    progressMonitor.CancellationToken.ThrowIfCancellationRequested();
                    var onPrimary = !item.ProviderItem.IsNull;
                    var node = new ItemGraphNode(onPrimary ? item.ProviderItem : item.WorkspaceItem,
                        onPrimary ? primaryProvider : workspaceProvider, new RelativePath((string)item.RelativePath), false, false);
                    roots.Add(AddCombined(combinedGraph, decider, gatherers, node, progressMonitor).Item);
                }

                var levelsAndRemovedEdges = ComputeLevelsForGraph(combinedGraph, roots, primaryProvider.MergeLogger(executionContext));
                SendOpenMessagesForItems(primaryProvider, topLevelItemsToSync, combinedGraph, levelsAndRemovedEdges.Levels);

                var partResults = PerformFileMovement(executionContext, primaryProvider, workspaceProvider, topLevelItemsToSync, decider,
                    levelsAndRemovedEdges.Levels, levelsAndRemovedEdges.RemovedEdges, combinedGraph, syncType, reportingVerbiage, progressMonitor).ToList();
                return MergeSyncResults(partResults);
            }

            /// <summary>
            /// Adds the node, on the side the decider picks, with its references on that side,
            /// depth first; a node already in the combined graph is added once.
            /// </summary>
            private static GraphCombineResult<ItemGraphNode> AddCombined(Graph<GraphCombineResult<ItemGraphNode>> combinedGraph,
                CoreItemGraphDecider decider, IDictionary<UseGraph, CoreItemGraphGatherer> gatherers, ItemGraphNode node,
                CoreProgressMonitor progressMonitor)
            {
                var decision = decider.UseGraphForNode(decider.GetAssociatedItems(node));
                var combined = new GraphCombineResult<ItemGraphNode>(decision.Node, decision.Decision);
                if (combinedGraph.ContainsVertex(combined))
                {
                    // AddVertex hands back the equal node already in the graph.
                    return combinedGraph.AddVertex(combined);
                }

                combined = combinedGraph.AddVertex(combined);
                var sideGraph = gatherers[decision.Decision].GetGraph(decision.Node);
                if (sideGraph == null || !sideGraph.ContainsVertex(decision.Node))
                {
                    return combined;
                }

                foreach (var child in sideGraph.GetChildren(decision.Node).ToList())
                {
                    progressMonitor.CancellationToken.ThrowIfCancellationRequested();
                    var combinedChild = AddCombined(combinedGraph, decider, gatherers, child, progressMonitor);
                    if (combinedGraph.FindEdge(combined, combinedChild) == null)
                    {
                        combinedGraph.AddEdge(combined, combinedChild, sideGraph.FindEdge(decision.Node, child)?.Tag);
                    }
                }

                return combined;
            }

            /// <summary>
            /// One result for all parts: their items together, a failure if any part failed, else
            /// cancelled if any part was cancelled, and a full reload if any part asks for one.
            /// </summary>
            private static CoreSyncResult MergeSyncResults(IReadOnlyCollection<CoreSyncResult> parts)
            {
                var status = parts.Any(p => p.Status == CommandStatus.FailWithMessage) ? CommandStatus.FailWithMessage
                    : parts.Any(p => p.Status == CommandStatus.Cancelled) ? CommandStatus.Cancelled
                    : CommandStatus.Success;
                var result = new CoreSyncResult(
                    parts.SelectMany(p => p.Created ?? Enumerable.Empty<CoreItem>()).ToList(),
                    parts.SelectMany(p => p.Updated ?? Enumerable.Empty<CoreItem>()).ToList(),
                    parts.SelectMany(p => p.Deleted ?? Enumerable.Empty<CoreItem>()).ToList(),
                    parts.SelectMany(p => p.RefreshFolderContents ?? Enumerable.Empty<CoreItem>()).ToList(),
                    status,
                    parts.Any(p => p.FullReload));
                foreach (var path in parts.SelectMany(p => p.RelativePathsWithBrokenReferences))
                {
                    result.AddRelativePathWithBrokenReference(path);
                }

                foreach (var path in parts.SelectMany(p => p.RelativePathsWithNonAddressableItems))
                {
                    result.AddRelativePathWithNonAddressableItems(path);
                }

                return result;
            }
        }
    }
}
