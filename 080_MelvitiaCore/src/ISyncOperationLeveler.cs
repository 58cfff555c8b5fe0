/*
 * Orders diff records for execution. AddFileRelationships takes in relations from a local
 * reference graph, and ComputeOrderedOperations returns the ordered records, the graph and the set
 * of removed edges.
 */
using Autodesk.Algorithms.Graphs;
using Melvitia.Common.Contracts.Interfaces;
using SyncEngine.Model;
using System.Collections.Generic;

namespace Melvitia.Core
{
    internal interface ISyncOperationLeveler
    {
        void AddFileRelationships(ILocalReferenceGraph references);
        (IEnumerable<DiffRecord> orderedDifferences, IReadOnlyGraph<DiffRecord> graph, HashSet<Edge<DiffRecord>> removedEdges)
            ComputeOrderedOperations();
    }
}
