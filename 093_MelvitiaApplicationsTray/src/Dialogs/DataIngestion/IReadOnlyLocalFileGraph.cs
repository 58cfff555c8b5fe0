/*
 * Read-only view of the file reference graph. Its vertices are file paths, its edges are
 * LocalFileEdge references, and each vertex has a VertexStatus. Beyond children and edge lookup,
 * it exposes the underlying IReadOnlyGraph, a filtered vertex list and localized errors. It also
 * checks whether a vertex sits in a cycle or references itself.
 */
using Autodesk.Algorithms.Graphs;
using Autodesk.Common.IO;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface IReadOnlyLocalFileGraph
    {
        IEnumerable<FilePath> GetVertices();
        IEnumerable<LocalFileEdge> GetEdges();
        IEnumerable<FilePath> GetFilteredFileVertices();
        IEnumerable<FilePath> GetChildren(FilePath vertex);
        LocalFileEdge FindEdge(FilePath parent, FilePath child);
        IEnumerable<string> LocalizedErrors { get; }
        VertexStatus GetVertexStatus(FilePath vertex);
        IReadOnlyGraph<FilePath> Graph { get; }
        bool IsInCircularReference(FilePath vertex);
        bool HasReferenceToSelf(FilePath vertex);
    }
}
