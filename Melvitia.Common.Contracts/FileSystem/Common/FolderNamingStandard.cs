using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>The naming standards of a folder. Two values are equal when they hold the same standard ids in the same order.</summary>
public sealed class FolderNamingStandard : IFolderNamingStandard, IEquatable<FolderNamingStandard>
{
    public static readonly FolderNamingStandard Empty = new FolderNamingStandard(Array.Empty<NamingStandard>());

    public FolderNamingStandard(IEnumerable<NamingStandard> namingStandards)
    {
        NamingStandards = (namingStandards ?? Array.Empty<NamingStandard>()).ToArray();
    }

    public bool HasNamingStandard => NamingStandards.Count > 0;

    public IReadOnlyList<NamingStandard> NamingStandards { get; }

    public bool Equals(FolderNamingStandard? other) =>
        other != null && NamingStandards.Select(s => s.Id).SequenceEqual(other.NamingStandards.Select(s => s.Id), StringComparer.Ordinal);

    public override bool Equals(object? obj) => Equals(obj as FolderNamingStandard);

    public override int GetHashCode() => NamingStandards.Aggregate(17, (hash, s) => (hash * 31) + StringComparer.Ordinal.GetHashCode(s.Id ?? string.Empty));
}
