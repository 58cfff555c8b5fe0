using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Contracts;

public sealed class LocalReferenceGraph : ILocalReferenceGraph
{
    public LocalReferenceGraph(ILocalFileVertex root, IEnumerable<ILocalFileVertex> vertices, IEnumerable<ILocalFileEdge> edges, IEnumerable<ILocalFileEdge> removedEdges, IDictionary<FilePath, string>? errors = null)
    {
        Root = root;
        Vertices = vertices.ToArray();
        Edges = edges.ToArray();
        RemovedEdges = removedEdges.ToArray();
        Errors = errors == null ? new Dictionary<FilePath, string>() : new Dictionary<FilePath, string>(errors);
    }

    public ILocalFileVertex Root { get; }

    public IReadOnlyCollection<ILocalFileVertex> Vertices { get; }

    public IReadOnlyCollection<ILocalFileEdge> Edges { get; }

    public IReadOnlyCollection<ILocalFileEdge> RemovedEdges { get; }

    public IReadOnlyDictionary<FilePath, string> Errors { get; }
}
