/*
 * Orders a batch of sync diff records so that related operations come out in an order that
 * respects their dependencies. The constructor splits the diffs by kind and builds lookups over
 * them by object ID, parent ID and previous parent ID. It then builds a graph: every diff becomes
 * a vertex, and each diff gets an edge to every record that its kind-specific rule returns. These
 * are creates of its parent, moves of its ancestors, or deletes and moves that free up its name
 * under the same parent. SortGraph runs a topological sort over the whole vertex set and flattens
 * the resulting levels in level order.
 */
#region Namespaces

using Autodesk.Algorithms.Graphs;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Utilities;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using IOFile = System.IO.File;

#endregion Namespaces

namespace SyncEngine
{
    public sealed partial class SyncOperations : ISyncOperations
    {
        private sealed partial class DiffRecordsSorter
        {
            private readonly Graph<DiffRecord> _graph = new Graph<DiffRecord>();

            /// <summary>
            /// The lookups must exist before MakeGraph runs, because every dependency rule reads
            /// them. Null input is rejected by Check.IsNotNull, and an empty collection yields an
            /// empty graph.
            /// </summary>
            public DiffRecordsSorter(IReadOnlyCollection<DiffRecord> diffs)
            {
                Check.IsNotNull(diffs, nameof(diffs));

                this._diffs = diffs;
                IEnumerable<DiffRecord.Create> creates = diffs.OfType<DiffRecord.Create>();
                // The moves are materialised once because they back two lookups and
                // GetAncestorMoves rescans them for every create, move and modify.
                _moveDiffs = diffs.OfType<DiffRecord.Move>().ToList();
                _moveDiffsById = CreateLookupById(_moveDiffs);
                IEnumerable<DiffRecord.Delete> deletes = diffs.OfType<DiffRecord.Delete>();

                _createDiffsById = CreateLookupById(creates);
                _moveDiffsByPrevParentId = CreateLookupByPrevParentId(_moveDiffs);
                _deleteDiffsByParentId = CreateLookupByParentId(deletes);
                MakeGraph();
            }

            /// <summary>
            /// Vertices are added before edges, so diffs that no rule links to anything still
            /// appear in the sort.
            /// </summary>
            private void MakeGraph()
            {
                AddAllDiffsAsVerticesToGraph();
                AddDiffDependentsAsEdgesToGraph();
            }

            private void AddDiffDependentsAsEdgesToGraph()
            {
                // Each diff gets one edge from itself to each record its rule returns. The rule
                // can return the same record more than once if it matches several conditions.
                foreach (DiffRecord diff in _diffs)
                {
                    IEnumerable<DiffRecord> diffDependents = GetDiffDependents(diff);

                    foreach (DiffRecord diffDependent in diffDependents)
                    {
                        _graph.AddEdge(diff, diffDependent);
                    }
                }
            }

            private IEnumerable<DiffRecord> GetDiffDependents(DiffRecord diff)
            {
                switch (diff)
                {
                    case DiffRecord.Create createDiff:
                        return GetCreateDiffDependents(createDiff);

                    case DiffRecord.Delete deleteDiff:
                        return GetDeleteDiffDependents(deleteDiff);

                    case DiffRecord.Move moveDiff:
                        return GetMoveDiffDependents(moveDiff);

                    case DiffRecord.Modify modifyDiff:
                        return GetModifyDiffDependents(modifyDiff);

                    // Any other diff kind gets no edges but remains a vertex.
                    default:
                        return Enumerable.Empty<DiffRecord>();
                }
            }

            private IEnumerable<DiffRecord> GetCreateDiffDependents(DiffRecord.Create createDiff)
            {
                // ILookup indexers return an empty sequence for a missing key. A create under a
                // folder that is not being created therefore gets no parent-create edge.
                SyncObject syncObj = createDiff.Object.SyncObject;
                SyncObjectId parentId = syncObj.ParentId;
                IEnumerable<DiffRecord.Create> creates = _createDiffsById[parentId];
                RelativePath relativePath = createDiff.Path;
                IEnumerable<DiffRecord.Move> moves = this.GetAncestorMoves(relativePath);
                string name = syncObj.Name;
                // Deletes and old moves are matched by parent and name, ignoring case. A pending
                // delete of "Doc" under the same parent is therefore linked to a create of "doc".
                IEnumerable<DiffRecord.Delete> deletes = GetDeleteDiffsWithParentIdAndMatchingName(parentId, name);
                IEnumerable<DiffRecord.Move> prevMoves = GetMoveDiffsWithMatchingPrevParentIdAndMatchingPreviousName(parentId, name);
                return creates.Concat<DiffRecord>(moves).Concat(prevMoves).Concat(deletes);
            }

            private IEnumerable<DiffRecord> GetDeleteDiffDependents(DiffRecord.Delete deleteDiff)
            {
                SyncObjectId syncObjectId = deleteDiff.Object.SyncObject.Id;

                // Deleting a file has no children, so only folder deletes link to the deletes of
                // their children and to moves out of the folder.
                if (deleteDiff.IsFileOperation)
                {
                    return Enumerable.Empty<DiffRecord>();
                }

                var deletes = _deleteDiffsByParentId[syncObjectId];
                var priorMoves = _moveDiffsByPrevParentId[syncObjectId];
                return deletes.Concat<DiffRecord>(priorMoves);
            }

            private IEnumerable<DiffRecord> GetMoveDiffDependents(DiffRecord.Move moveDiff)
            {
                SyncObject syncObj = moveDiff.Object.SyncObject;
                SyncObjectId parentId = syncObj.ParentId;
                string name = syncObj.Name;
                var creates = _createDiffsById[parentId];
                var relativePath = moveDiff.Path;
                // The move's own previous path is passed so that moves landing on that path are
                // skipped by GetAncestorMoves.
                var moves = this.GetAncestorMoves(relativePath, moveDiff.PrevPath);
                var deletes = GetDeleteDiffsWithParentIdAndMatchingName(parentId, name);
                // Without this filter a case-only rename would match itself. For example, renaming
                // "Foo" to "foo" under the same parent has the same previous parent ID and a
                // case-insensitively equal previous name, which would produce a self-edge.
                var prevMoves = GetMoveDiffsWithMatchingPrevParentIdAndMatchingPreviousName(parentId, name)
                    .Where(m => !m.Prev.SyncObject.Id.Equals(moveDiff.Object.SyncObject.Id));
                return creates.Concat<DiffRecord>(moves).Concat(deletes).Concat(prevMoves);
            }

            private IEnumerable<DiffRecord> GetModifyDiffDependents(DiffRecord.Modify modifyDiff)
            {
                SyncObjectId syncObjectId = modifyDiff.Object.SyncObject.Id;
                var relativePath = modifyDiff.Path;
                var moves = this.GetAncestorMoves(relativePath);
                // A modify is linked to any move of the same object and to moves of its ancestors.
                return GetMoveDiffsWithMatchingId(syncObjectId).Concat(moves);
            }

            /// <summary>
            /// Scans every move and keeps those whose destination path relativePath is a descendant
            /// of, according to IsDescendentOf. When currentPath is given, a move whose destination
            /// equals it is dropped. The result is a list, so callers that concatenate it do not
            /// rescan the moves.
            /// </summary>
            private IReadOnlyCollection<DiffRecord.Move> GetAncestorMoves(RelativePath relativePath, RelativePath currentPath = null)
            {
                return _moveDiffs
                    .Where(diffRecord =>
                    {
                        // exclude recursive moves
                        var moveDiff = diffRecord.Path;

                        if (currentPath != null && moveDiff.Equals(currentPath))
                        {
                            return false;
                        }

                        return relativePath.IsDescendentOf(moveDiff);
                    })
                    .ToList();
            }

            /// <summary>
            /// Finds deletes whose object sat directly under parentId with the same name, compared
            /// with OrdinalIgnoreCase.
            /// </summary>
            private IEnumerable<DiffRecord.Delete> GetDeleteDiffsWithParentIdAndMatchingName(SyncObjectId parentId, string name)
            {
                return _deleteDiffsByParentId[parentId]
                    .Where(d => String.Equals(d.Object.SyncObject.Name, name, StringComparison.OrdinalIgnoreCase));
            }

            /// <summary>
            /// Matches on the object's previous parent and previous name, meaning moves that vacate
            /// a name slot under parentId.
            /// </summary>
            private IEnumerable<DiffRecord.Move> GetMoveDiffsWithMatchingPrevParentIdAndMatchingPreviousName(
                SyncObjectId parentId,
                string name)
            {
                return _moveDiffsByPrevParentId[parentId]
                    .Where(d => String.Equals(d.Prev.SyncObject.Name, name, StringComparison.OrdinalIgnoreCase));
            }

            private IEnumerable<DiffRecord.Move> GetMoveDiffsWithMatchingId(SyncObjectId id)
            {
                return _moveDiffsById[id];
            }

            private IEnumerable<DiffRecord> SortGraph()
            {
                return SortGraph(_graph);
            }

            /// <summary>
            /// Public and static, so any IReadOnlyGraph of diffs can be sorted without building a
            /// sorter.
            /// </summary>
            public static IEnumerable<DiffRecord> SortGraph(IReadOnlyGraph<DiffRecord> graph)
            {
                TopologicalGraphSort<DiffRecord> sorter = new TopologicalGraphSort<DiffRecord>(graph);

                // Ensure all vertices are processed by using entire vertex set
                IEnumerable<DiffRecord> vertices = graph.GetVertices();

                Levels<DiffRecord> prioritySortedLevels = sorter.Sort(vertices);

                // Concat is deferred, so the flattened sequence is assembled only when it is
                // enumerated. The sort itself has already run by this point.
                IEnumerable<DiffRecord> sortedDiffRecords = Enumerable.Empty<DiffRecord>();

                // Flatten our sorted list by priority
                for (int i = 0; i < prioritySortedLevels.LevelCount; i++)
                {
                    // Levels are emitted in index order. Levels [[a, b], [c]] flatten to a, b, c,
                    // and order within a level is left as Levels gives it.
                    sortedDiffRecords = sortedDiffRecords.Concat(prioritySortedLevels[i]);
                }

                return sortedDiffRecords;
            }

            private void AddAllDiffsAsVerticesToGraph()
            {
                foreach (DiffRecord diffRecord in this._diffs)
                {
                    this._graph.AddVertex(diffRecord);
                }
            }

            /// <summary>
            /// ToLookup groups duplicates under one key. Several diffs for the same object ID are
            /// all returned together.
            /// </summary>
            private static ILookup<SyncObjectId, TDiffRecord> CreateLookupById<TDiffRecord>(IEnumerable<TDiffRecord> diffRecords)
                where TDiffRecord : DiffRecord
            {
                return diffRecords.ToLookup(d => d.Object.SyncObject.Id);
            }

            private static ILookup<SyncObjectId, TDiffRecord> CreateLookupByParentId<TDiffRecord>(IEnumerable<TDiffRecord> diffRecords)
                where TDiffRecord : DiffRecord
            {
                return diffRecords.ToLookup(d => d.Object.SyncObject.ParentId);
            }

            /// <summary>
            /// Keys on the parent recorded in the move's previous state, not its current parent.
            /// </summary>
            private static ILookup<SyncObjectId, DiffRecord.Move> CreateLookupByPrevParentId(IEnumerable<DiffRecord.Move> diffRecords)
            {
                return diffRecords.ToLookup(d => d.Prev.SyncObject.ParentId);
            }
        }
    }
}
