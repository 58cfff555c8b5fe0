using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Contracts;

/// <summary>A reference between two files; properties may hold several values per name (names ignore case).</summary>
public sealed class LocalFileEdge : ILocalFileEdge
{
    private readonly Dictionary<string, List<string>> _properties = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

    public LocalFileEdge(ILocalFileVertex parent, ILocalFileVertex child, string referenceId, IReadOnlyList<string> storedPaths)
    {
        Parent = parent;
        Child = child;
        ReferenceId = referenceId;
        StoredPaths = storedPaths;
    }

    public ILocalFileVertex Parent { get; }

    public ILocalFileVertex Child { get; }

    public string ReferenceId { get; }

    public IReadOnlyList<string> StoredPaths { get; }

    public void AddProperty(string name, string value)
    {
        if (!_properties.TryGetValue(name, out var values))
        {
            values = new List<string>();
            _properties[name] = values;
        }

        values.Add(value);
    }

    public IEnumerable<string> GetProperty(string name) =>
        _properties.TryGetValue(name, out var values) ? values.ToArray() : Enumerable.Empty<string>();
}
