/*
 * Turns a set of items to sync into levels over a combined item graph. Each requested item is
 * matched to a graph vertex whose Item equals it. Items with no match get a tray warning and a
 * warning log, and are skipped. The matched vertices seed a topological sort. Its levels are
 * returned together with the edges the sort removed, and each removed edge is logged as a circular
 * reference.
 */
using Autodesk.Algorithms.Graphs;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Server.Core.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Server.Core.Providers
{
    internal sealed partial class CoreProvider : ICoreProvider, IDisposable
    {
        internal static partial class CoreSyncHelper
        {
            internal static LevelsAndRemovedEdges ComputeLevelsForGraph(IReadOnlyGraph<GraphCombineResult<ItemGraphNode>> combinedGraph, IEnumerable<ItemGraphNode> itemsToSync, ILogger logger)
            {
                TopologicalGraphSort<GraphCombineResult<ItemGraphNode>> topologicalGraphSort = new TopologicalGraphSort<GraphCombineResult<ItemGraphNode>>(combinedGraph);
                List<GraphCombineResult<ItemGraphNode>> initialRoots = new List<GraphCombineResult<ItemGraphNode>>();

                foreach (var item in itemsToSync)
                {
                    var currentItem = item;
                    // Scans every vertex once per requested item. The query is deferred, so Any
                    // and First each run it again.
                    var graphCombineResult = combinedGraph.GetVertices().Where(i => i.Item.Equals(currentItem));

                    if (graphCombineResult.Any())
                    {
                        // If several vertices hold equal items, only the first match becomes a
                        // root.
                        initialRoots.Add(graphCombineResult.First());
                    }
                    else
                    {
                        TrayNotifier.ShowBalloonDebug($"{item.RelativePathOfItem.Value} was not found in the combined graph, so we cannot use it as a root node.", TrayNotifier.PostType.Warning, null);
                        logger?.Log(LogType.Warning, "{RelativePath} was not found in the combined graph, so we cannot use it as a root node.", item.RelativePathOfItem.Value);
                    }
                }

                // Roots keep the order of itemsToSync, minus unmatched items. An empty roots list
                // is still passed to Sort.
                var levels = topologicalGraphSort.Sort(initialRoots);

                if (topologicalGraphSort.RemovedEdges.Count > 0)
                {
                    // Exactly one requested item supplies its path as the log label; any other
                    // count uses "Multiple files".
                    var pathForLogging = itemsToSync.Count() == 1 ? itemsToSync.First().RelativePathOfItem.Value : "Multiple files";
                    foreach (var removedEdge in topologicalGraphSort.RemovedEdges)
                    {
                        // One error per removed edge, with the parent and child paths as
                        // structured values.
                        logger?.Log(LogType.Error,
                                    new[]
                                    {
                                        KeyValuePairUtils.CreateStringPair("EdgeParent", removedEdge.Parent.Item.RelativePathOfItem.Value),
                                        KeyValuePairUtils.CreateStringPair("EdgeChild", removedEdge.Child.Item.RelativePathOfItem.Value)
                                    },
                                    "Circular reference detected in {RelativePath}: Removing edges from from graph",
                                    pathForLogging);
                    }
                }

                // RemovedEdges goes back to the caller alongside the levels.
                return new LevelsAndRemovedEdges(levels, topologicalGraphSort.RemovedEdges);
            }
        }
    }
}
