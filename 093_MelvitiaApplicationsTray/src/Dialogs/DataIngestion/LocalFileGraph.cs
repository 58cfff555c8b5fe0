/*
 * Holds a directed graph of file paths plus a status for each vertex, and supports swapping one
 * file for another. Construction drops each vertex the filter accepts and each edge touching one,
 * and records those paths in the filtered set. ReplaceSubGraphFromVertex cuts the old vertex's
 * outgoing edges and prunes what the roots can no longer reach. It then renames the vertex, merges
 * in the replacement's graph and statuses, and redirects recorded missing paths to their latest
 * resolution. Two dictionaries link each original missing path with its latest replacement across
 * repeated swaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    /// <summary>
    /// An in-memory local file graph.
    /// </summary>
    internal sealed class LocalFileGraph : ILocalFileGraph
    {
        /// <summary>
        /// Empty graph whose filter excludes nothing, with no errors and an empty status map.
        /// </summary>
        public LocalFileGraph()
            : this(Array.Empty<FilePath>(), Array.Empty<LocalFileEdge>(),
                  new Dictionary<FilePath, VertexStatus>(),
                  filterVertex: _ => false, Array.Empty<string>())
        {
        }

        public LocalFileGraph(IEnumerable<FilePath> vertices, IEnumerable<LocalFileEdge> edges, Dictionary<FilePath, VertexStatus> statusMap, Func<FilePath, bool> filterVertex, IEnumerable<string> localizedErrors)
        {
            _ = Check.IsNotNull(vertices, nameof(vertices));
            _ = Check.IsNotNull(edges, nameof(edges));
            _ = Check.IsNotNull(filterVertex, nameof(filterVertex));
            _ = Check.IsNotNull(statusMap, nameof(statusMap));
            // The status map needs exactly one entry per input vertex, filtered ones included,
            // because the count is checked before filtering.
            _ = Check.IsEqual(statusMap.Count, vertices.Count(), nameof(statusMap.Count));

            _filterVertex = filterVertex;
            LocalizedErrors = new List<string>(localizedErrors);
            AddVertices(vertices);
            AddEdges(edges);

            // The caller's dictionary is stored, not copied, so later status changes also show up
            // in it.
            _verticesStatus = statusMap;
        }

        /// <summary>
        /// Adds a vertex to the local file graph
        /// </summary>
        private void AddVertex(FilePath fileVertex)
        {
            // A true result from the filter means exclude; FilterVertex has already recorded the
            // path.
            if (FilterVertex(fileVertex))
            {
                return;
            }

            _ = _graph.AddVertex(fileVertex);
        }

        private void AddVertices(IEnumerable<FilePath> vertices)
        {
            foreach (FilePath v in vertices)
            {
                AddVertex(v);
            }
        }

        /// <summary>
        /// Adds an edge to the local file graph
        /// </summary>
        /// <param name="fileEdge">The edge to be added to the graph </param>
        private void AddEdge(LocalFileEdge fileEdge)
        {
            FilePath parent = fileEdge.Parent;
            FilePath child = fileEdge.Child;

            // The || stops at the parent when the parent is filtered, so the child is then neither
            // tested nor recorded.
            if (FilterVertex(parent) || FilterVertex(child))
            {
                return;
            }

            _ = _graph.AddEdge(fileEdge);
        }

        private void AddEdges(IEnumerable<LocalFileEdge> edges)
        {
            foreach (LocalFileEdge e in edges)
            {
                AddEdge(e);
            }
        }

        public IEnumerable<FilePath> GetVertices() => _graph.GetVertices();

        /// <summary>
        /// Each edge's Tag is the LocalFileEdge itself, so the cast recovers the original edges;
        /// ToList takes a snapshot.
        /// </summary>
        public IEnumerable<LocalFileEdge> GetEdges() => _graph.GetEdges().Select(e => e.Tag).Cast<LocalFileEdge>().ToList();

        public IEnumerable<FilePath> GetFilteredFileVertices() => _filteredFileVertices;

        public IEnumerable<FilePath> GetChildren(FilePath vertex)
        {
            return _graph.GetChildren(vertex);
        }

        public LocalFileEdge FindEdge(FilePath parent, FilePath child)
        {
            // Null when no edge joins the two paths.
            return _graph.FindEdge(parent, child)?.Tag as LocalFileEdge;
        }

        public IEnumerable<string> LocalizedErrors { get; }
        private bool FilterVertex(FilePath vertex)
        {
            bool result = _filterVertex(vertex);

            if (result)
            {
                // The set ignores duplicates, so a path tested several times is stored once.
                _ = _filteredFileVertices.Add(vertex);
            }

            return result;
        }
        /// <summary>
        /// The underlying graph. Query operations only.
        /// </summary>
        public IReadOnlyGraph<FilePath> Graph => _graph;

        public bool IsInCircularReference(FilePath vertex) => Graph.IsInCircularReference(vertex);

        public bool HasReferenceToSelf(FilePath vertex) => Graph.GetChildren(vertex).Contains(vertex);

        /// <summary>
        /// Replaces an existing vertex in the graph with another one and merges the incoming graph into this graph.
        /// Vertices that are no longer reachable from roots are removed from the graph.
        /// Warning: The removal operation does not detect circular sub-graphs that have no root references.
        /// </summary>
        public void ReplaceSubGraphFromVertex(IEnumerable<FilePath> rootVertices, FilePath oldVertex, FilePath newVertex, IReadOnlyLocalFileGraph newVertexGraph)
        {
            // Replacing a vertex with itself only marks it resolved and leaves the graph
            // unchanged.
            if (oldVertex.Equals(newVertex))
            {
                SetVertexStatus(oldVertex, VertexStatus.Resolved);
                return;
            }

            // Example: replacing missing A with B stores A→B and B→A. Replacing B with C later
            // finds B resolved, traces back to A, and stores A→C and C→A, so A stays linked to the
            // newest file.
            TrackMissingAndResolvedFiles(oldVertex, newVertex);

            // Cutting the old outgoing edges first lets the old file's references fall out of the
            // roots' reach in the next step.
            _ = _graph.RemoveChildEdges(oldVertex);

            RemoveUnreachableVertices(rootVertices);

            ReplaceVertex(oldVertex, newVertex);

            Merge(newVertexGraph);

            // Runs after the merge, so any originally missing path that the merged graph brings
            // back is redirected to its resolved file.
            foreach (System.Collections.Generic.KeyValuePair<FilePath, FilePath> kvp in _missingToResolvedFilePaths)
            {
                _ = _graph.ReplaceVertex(kvp.Key, kvp.Value, CreateNewEdge);
            }
        }

        private void TrackMissingAndResolvedFiles(FilePath oldVertex, FilePath newVertex)
        {
            FilePath missingFilePath = oldVertex;
            // GetVertexStatus indexes the dictionary and is evaluated first, so oldVertex must
            // have a status entry or this throws.
            if (GetVertexStatus(oldVertex) == VertexStatus.Resolved
                && _resolvedToMissingFilePaths.TryGetValue(oldVertex, out FilePath tracedMissingFilePath))
            {
                missingFilePath = tracedMissingFilePath;
            }

            _missingToResolvedFilePaths[missingFilePath] = newVertex;
            _resolvedToMissingFilePaths[newVertex] = missingFilePath;
        }

        private void RemoveUnreachableVertices(IEnumerable<FilePath> rootVertices)
        {
            // Unreachable vertices are listed before the graph removes them, so their status
            // entries can be dropped as well.
            foreach (FilePath v in _graph.FindUnreachableVertices(rootVertices))
            {
                _ = _verticesStatus.Remove(v);
            }

            _ = _graph.RemoveUnreachableVertices(rootVertices);
        }

        private void ReplaceVertex(FilePath oldVertex, FilePath newVertex)
        {
            _ = _graph.ReplaceVertex(oldVertex, newVertex, CreateNewEdge);
            _ = _verticesStatus.Remove(oldVertex);
        }

        private void Merge(IReadOnlyLocalFileGraph newVertexGraph)
        {
            _ = _graph.Merge(newVertexGraph.Graph);

            foreach (FilePath vertex in newVertexGraph.GetVertices())
            {
                MergeVertexStatus(newVertexGraph, vertex);
            }
        }

        private void MergeVertexStatus(IReadOnlyLocalFileGraph newVertexGraph, FilePath vertex)
        {
            VertexStatus newVertexStatus = newVertexGraph.GetVertexStatus(vertex);
            // Statuses already held here win; only vertices new to this graph take the incoming
            // status.
            if (!_verticesStatus.ContainsKey(vertex))
            {
                SetVertexStatus(vertex, newVertexStatus);
            }
        }

        private static Edge<FilePath> CreateNewEdge(Edge<FilePath> existingEdge, FilePath parentVertex, FilePath childVertex)
        {
            // A null existing edge gives an empty reference id and false; any edge that is not a
            // LocalFileEdge fails the cast.
            LocalFileEdge oldFileEdge = (LocalFileEdge)existingEdge;
            string referenceId = oldFileEdge?.ReferenceId ?? string.Empty;
            bool referenceNeedsFixing = oldFileEdge?.ReferenceNeedsFixing ?? false;
            return new LocalFileEdge(parentVertex, childVertex, referenceId, referenceNeedsFixing);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a vertex without a status entry.
        /// </summary>
        public VertexStatus GetVertexStatus(FilePath vertex) => _verticesStatus[vertex];

        public void SetVertexStatus(FilePath vertex, VertexStatus status) => _verticesStatus[vertex] = status;

        private readonly Func<FilePath, bool> _filterVertex;
        private readonly Graph<FilePath> _graph = new();
        private readonly HashSet<FilePath> _filteredFileVertices = new();
        private readonly Dictionary<FilePath, VertexStatus> _verticesStatus;
        private readonly Dictionary<FilePath, FilePath> _missingToResolvedFilePaths = new();
        private readonly Dictionary<FilePath, FilePath> _resolvedToMissingFilePaths = new();
    }
}
