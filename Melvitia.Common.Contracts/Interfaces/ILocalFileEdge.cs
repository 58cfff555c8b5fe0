using System.Collections.Generic;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>A reference from a parent file to a child file, with the paths the parent stores for it and named properties.</summary>
public interface ILocalFileEdge
{
    ILocalFileVertex Parent { get; }

    ILocalFileVertex Child { get; }

    string ReferenceId { get; }

    IReadOnlyList<string> StoredPaths { get; }

    IEnumerable<string> GetProperty(string name);
}
