using System;

namespace Autodesk.Common.IO;

/// <summary>
/// A path relative to a root folder, with backslash separators; the empty path is the root itself.
/// The text is kept as given; two relative paths are equal when case, separator kind and
/// separators at either end aside they hold the same names.
/// </summary>
[Serializable]
public class RelativePath : IRelativePath, IEquatable<RelativePath>, IComparable<RelativePath>, IComparable
{
    /// <summary>The root folder itself.</summary>
    public static readonly RelativePath Empty = new RelativePath(string.Empty);

    /// <exception cref="ArgumentNullException">The value is null.</exception>
    /// <exception cref="ArgumentException">The value is a full path (with a drive, a UNC server or the extended prefix).</exception>
    public RelativePath(string value)
    {
        if (value == null)
            throw new ArgumentNullException(nameof(value));
        if ((value.Length >= 2 && value[1] == ':') || value.StartsWith(@"\\", StringComparison.Ordinal) || value.StartsWith("//", StringComparison.Ordinal))
            throw new ArgumentException($"'{value}' is a full path, not a relative one.", nameof(value));
        Value = value;
    }

    public string Value { get; }

    internal string Key => PathRules.RelativeKey(Value);

    /// <summary>False for the root (the empty path).</summary>
    public bool IsSet => Key.Length > 0;

    /// <summary>The folder that holds this item (the empty path for a top-level item); null for the root.</summary>
    public RelativePath? GetParentFolder()
    {
        if (!IsSet)
            return null;
        var i = PathRules.LastSeparator(Value);
        return new RelativePath(i < 0 ? string.Empty : Value.Substring(0, i));
    }

    /// <summary>The folder that holds this item as a folder path; null for the root.</summary>
    public FolderRelativePath? GetDirectoryName()
    {
        var parent = GetParentFolder();
        return parent == null ? null : new FolderRelativePath(parent.Value);
    }

    /// <summary>The last name of the path; empty for the root.</summary>
    public string GetFileName() => PathRules.LastName(Value);

    /// <summary>True when this path lies strictly under <paramref name="ancestor"/> (every non-empty path lies under the root).</summary>
    public bool IsDescendentOf(IRelativePath ancestor)
    {
        if (ancestor == null)
            throw new ArgumentNullException(nameof(ancestor));
        return PathRules.IsStrictlyUnder(Key, PathRules.RelativeKey(ancestor.Value));
    }

    /// <inheritdoc cref="IsDescendentOf(IRelativePath)"/>
    public bool IsDescendentOfRelativePath(IRelativePath ancestor) => IsDescendentOf(ancestor);

    /// <summary>This path under <paramref name="child"/> (a\b and c\d.txt give a\b\c\d.txt).</summary>
    public RelativePath Combine(string child) => new RelativePath(PathRules.Join(Value, child));

    public bool Equals(RelativePath? other) => other is not null && PathRules.Compare(Key, other.Key) == 0;

    public override bool Equals(object? obj) => Equals(obj as RelativePath);

    public override int GetHashCode() => PathRules.Hash(Key);

    public int CompareTo(RelativePath? other) => other is null ? 1 : PathRules.Compare(Key, other.Key);

    int IComparable.CompareTo(object? obj) => CompareTo(obj as RelativePath);

    public override string ToString() => Value;

    public static bool operator ==(RelativePath? left, RelativePath? right) =>
        left is null ? right is null : left.Equals(right);

    public static bool operator !=(RelativePath? left, RelativePath? right) => !(left == right);

    public static implicit operator string(RelativePath? path) => path?.Value!;

    public static explicit operator RelativePath(string value) => value == null ? null! : new RelativePath(value);
}
