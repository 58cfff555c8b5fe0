using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The files a file references, transitively, from a root file.</summary>
public interface ILocalReferenceGraph
{
    ILocalFileVertex Root { get; }

    IReadOnlyCollection<ILocalFileVertex> Vertices { get; }

    IReadOnlyCollection<ILocalFileEdge> Edges { get; }

    IReadOnlyCollection<ILocalFileEdge> RemovedEdges { get; }

    /// <summary>The error met gathering each file's references, by file.</summary>
    IReadOnlyDictionary<FilePath, string> Errors { get; }
}
