/*
 * Builds a reference graph for a set of root items and orders it into levels. Each item reference
 * becomes a parent-to-child edge. A topological sort then starts from the provider ids that match
 * the root items and returns levels. Any edges the sort had to drop are treated as circular
 * references and logged. Counts from the reference response are tagged on a performance log, and
 * the graph, levels, references and removed edges are returned together.
 */
using Autodesk.Algorithms.Graphs;
using Autodesk.Extensions.OpenTracing;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Server.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Server.Core.Providers
{
    partial class CoreProvider
    {
        internal class CoreGraphBuilder
        {
            private readonly ICoreProvider _provider;

            public CoreGraphBuilder(ICoreProvider provider)
            {
                _provider = provider;
            }

            /// <summary>
            /// Every reference is used as an edge. Root items enter the sort only through their
            /// matching provider item's id.
            /// </summary>
            public CoreGraphResponse BuildGraph(CoreExecutionContext executionContext, IEnumerable<CoreItem> rootItems, CoreReferenceGatherer.CoreReferenceResponse references)
            {
                var allReferences = new List<Reference>();
                var graph = new Graph<string>();
                var removedCircularEdges = new HashSet<Edge<string>>();
                Autodesk.Common.Logging.ILogger logger = _provider.MergeLogger(executionContext);
                // The performance log is disposed when the block ends, including when an exception
                // is rethrown.
                using (MultiSourcePerformanceLog performanceLog = new MultiSourcePerformanceLog(openTracer: _provider.Facilities.OpenTracer, logger: executionContext.Logger, title: "Build Graph", customPerformanceTags: Common.Utilities.Tags.PerformanceData))
                {
                    try
                    {
                        foreach (var reference in references.ItemReferences)
                        {
                            // The reference id is passed along with the parent and child ids, so
                            // parallel references between the same pair of items keep their own
                            // id.
                            graph.AddEdge(reference.ParentItemId, reference.ChildItemId, reference.ReferenceId);
                            allReferences.Add(reference);
                        }

                        var sort = new TopologicalGraphSort<string>(graph);
                        // Each root item is mapped to the matching item from the provider, and
                        // Distinct stops the same id from being passed to the sort twice.
                        IEnumerable<string> rootItemIds = rootItems.Select(item => new { item, matchingItem = _provider.GetMatchingProviderItem(executionContext, item) })
                                                                   .Select(a => a.matchingItem.Id);
                        Levels<string> levels = sort.Sort(rootItemIds.Distinct());

                        // The set of removed edges is stored in the response, so callers can see
                        // which references were left out of the ordering.
                        if (sort.RemovedEdges != null && sort.RemovedEdges.Count > 0)
                        {
                            // The topic is worked out once and reused in each log entry for a
                            // removed edge.
                            string relativePath = rootItems?.CoreItemsTopic();
                            removedCircularEdges = sort.RemovedEdges;
                            foreach (Edge<string> edge in sort.RemovedEdges)
                            {
                                if (logger != null)
                                {
                                    logger.Log(Autodesk.Common.Logging.LogType.Information,
                                               new[]
                                                           {
                                                               KeyValuePairUtils.CreateStringPair("EdgeParent", edge.Parent),
                                                               KeyValuePairUtils.CreateStringPair("EdgeChild", edge.Child)
                                                           },
                                               "Circular reference detected in {RelativePath}: Removing edges from from graph",
                                               relativePath);
                                }
                            }
                        }

                        performanceLog?.PerformanceLog?.AddCustomProperties(new[]
                                                                            {
                                                                                KeyValuePairUtils.CreateStringPair("RootItems", rootItems.ToPathList()),
                                                                                KeyValuePairUtils.CreateStringPair("RelativePath", rootItems.CoreItemsTopic())
                                                                            });

                        // The null-coalescing defaults record a missing collection as a count of
                        // zero instead of failing.
                        performanceLog?.TagWith("Total Number of Files", references.AllItemsById?.Count ?? 0)
                                      .TagWith("Number Of Root Items", rootItems?.Count() ?? 0)
                                      .TagWith("Total Number of References", references.ItemReferences?.Count ?? 0)
                                      .TagWith("Missing References", references.MissingReferences?.Count ?? 0)
                                      .TagWith("Reference Errors", references.ReferenceErrors?.Count ?? 0)
                                      .TagWith("Number Of Items Already In Location", references.ItemsAlreadyInTargetLocation?.Count() ?? 0)
                                      .TagWith("Total Number of Levels", levels.LevelCount);

                        System.Console.WriteLine(levels.LevelCount);
                        return new CoreGraphResponse(allReferences, graph, levels, removedCircularEdges);
                    }
                    catch (Exception e)
                    {
                        // The exception goes to the tracer's IgnoreAndTag, and the bare throw
                        // keeps the original stack trace for the caller.
                        performanceLog?.OpenTracer?.IgnoreAndTag(e);
                        throw;
                    }
                }
            }

            /// <summary>
            /// Holds the result of a graph build. Properties are set only in the constructor.
            /// </summary>
            internal class CoreGraphResponse
            {
                public CoreGraphResponse(List<Reference> allReferences,
                                         IReadOnlyGraph<string> graph,
                                         Levels<string> levels,
                                         HashSet<Edge<string>> removedCircularEdges)
                {
                    AllReferences = allReferences;
                    Graph = graph;
                    Levels = levels;
                    RemovedCircularEdges = removedCircularEdges;
                }

                public List<Reference> AllReferences { get; private set; }

                public IReadOnlyGraph<string> Graph { get; private set; }

                public Levels<string> Levels { get; private set; }

                public HashSet<Edge<string>> RemovedCircularEdges { get; private set; }
            }
        }
    }
}
