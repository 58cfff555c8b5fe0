/*
 * Orders a set of sync operations (DiffRecords) so that their sequence respects both the
 * dependencies the sync engine derives and the references between files. AddFileRelationships must
 * run first to fill a private graph of file references keyed by root-relative paths.
 * ComputeOrderedOperations then adds an edge between two operations wherever that graph links
 * their paths, sorts the combined graph into levels and flattens them in level order. The edges
 * the sort removed are returned alongside the order and the graph.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
using SyncEngine.Model;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Core;

internal sealed class SyncOperationLeveler : ISyncOperationLeveler
{
    private readonly FolderPath _rootFolder;
    private readonly IReadOnlyCollection<DiffRecord> _syncOperationDiffRecords;
    private readonly ISyncOperations _syncOperations;
    private readonly IFileReferenceMetaDataExtractor _fileReferenceMetaDataExtractor;

    /// <summary>
    /// Holds parent-to-child file references tagged with extracted metadata; if
    /// AddFileRelationships was never called it stays empty and ComputeOrderedOperations adds no
    /// reference edges.
    /// </summary>
    private readonly Graph<RelativePath> _fileReferenceGraph = new Graph<RelativePath>();

    public SyncOperationLeveler(
        ISyncOperations syncOperations,
        FolderPath rootFolder,
        IReadOnlyCollection<DiffRecord> syncOperationDiffRecords,
        IFileReferenceMetaDataExtractor fileReferenceMetaDataExtractor)
    {
        Check.IsNotNull(syncOperations, nameof(syncOperations));
        Check.IsNotNull(rootFolder, nameof(rootFolder));
        Check.IsNotNull(syncOperationDiffRecords, nameof(syncOperationDiffRecords));
        Check.IsNotNull(fileReferenceMetaDataExtractor, nameof(fileReferenceMetaDataExtractor));

        _syncOperations = syncOperations;
        _rootFolder = rootFolder;
        _syncOperationDiffRecords = syncOperationDiffRecords;
        _fileReferenceMetaDataExtractor = fileReferenceMetaDataExtractor;
    }

    public void AddFileRelationships(ILocalReferenceGraph references)
    {
        foreach (ILocalFileEdge fileReference in references.Edges)
        {
            // Build relative versions of the file paths for the graph
            string? parentRelative = Directory.TryGetRelativePathFromFullPath(
                _rootFolder,
                fileReference.Parent.Path);

            string? childRelative = Directory.TryGetRelativePathFromFullPath(
                _rootFolder,
                fileReference.Child.Path);

            // References with either end outside the root folder are skipped, because graph keys
            // must be root-relative paths that can match the paths of sync operations.
            if (parentRelative is null || childRelative is null)
            {
                continue;
            }

            IFileReferenceMeta metadata = _fileReferenceMetaDataExtractor.ExtractReferenceMetadata(
                fileReference,
                _rootFolder.Value);

            _fileReferenceGraph.AddEdge(
                new RelativePath(parentRelative),
                new RelativePath(childRelative),
                metadata);
        }
    }

    public (
        IEnumerable<DiffRecord> orderedDifferences,
        IReadOnlyGraph<DiffRecord> graph,
        HashSet<Edge<DiffRecord>> removedEdges) ComputeOrderedOperations()
    {
        // Maps each path to its operation; if two records share a path, the later one in the
        // path-ordered pass overwrites the earlier.
        Dictionary<RelativePath, DiffRecord> internalCache = new Dictionary<RelativePath, DiffRecord>();

        // Create a graph of our current sync operations
        IGraph<DiffRecord> graph = _syncOperations.SortDiffRecordsAsGraph(_syncOperationDiffRecords);

        // Make a dictionary of sync-operations keyed by their relative file paths
        foreach (DiffRecord syncOperation in _syncOperationDiffRecords.OrderBy(c => c.Path.Value))
        {
            internalCache[syncOperation.Path] = syncOperation;
        }

        // Link sync-operations based on file-references between files
        // When a file-reference is found from parent=>child, then we want to ensure the sync-operations for those files follow
        // this relationship.
        foreach (DiffRecord op in _syncOperationDiffRecords)
        {
            foreach (RelativePath child in _fileReferenceGraph.GetChildren(op.Path))
            {
                DiffRecord? childOperation;
                // Only references whose child also has a pending operation become edges, e.g.
                // A.dwg referencing B.dwg links their operations only when both files are in the
                // record set.
                if (internalCache.TryGetValue(child, out childOperation))
                {
                    // The file-reference metadata is copied onto the operation edge as its tag, or
                    // null if no matching reference edge is found.
                    object? tag = _fileReferenceGraph.FindEdge(op.Path, childOperation.Path)?.Tag;
                    Edge<DiffRecord> edge = new Edge<DiffRecord>(op, childOperation, tag);
                    graph.AddEdge(edge);
                }
            }
        }

        // Topologically sort the sync-operations
        List<DiffRecord> orderedDifferences = new List<DiffRecord>();
        TopologicalGraphSort<DiffRecord> topologicalGraphSort = new TopologicalGraphSort<DiffRecord>(graph);
        Levels<DiffRecord> levels = topologicalGraphSort.Sort(graph.GetVertices());

        // Levels are concatenated from index 0 upward, so every operation in one level comes
        // before all operations in the next; order within a level is whatever the sort produced.
        for (int levelIndex = 0; levelIndex < levels.LevelCount; levelIndex++)
        {
            orderedDifferences.AddRange(levels[levelIndex]);
        }

        return (
            orderedDifferences.ToList(),
            graph,
            topologicalGraphSort.RemovedEdges
            );
    }
}
