using System;

namespace Autodesk.Common.IO;

/// <summary>
/// A full path of a file or folder. The text is kept as given (its %NAME% environment variables
/// expanded when <see cref="IOSettings.ExpandEnvironmentVariablesInFileSystemPaths"/> is set); two paths are equal when they name
/// the same location: case, separator kind, a trailing separator and the extended-length prefix
/// (\\?\) don't count.
/// </summary>
[Serializable]
public class FileSystemPath : IFileSystemPath, IEquatable<FileSystemPath>, IComparable<FileSystemPath>, IComparable
{
    private static readonly char[] InvalidChars = { '\0', '<', '>', '|', '"', '*', '?' };

    /// <exception cref="ArgumentNullException">The value is null.</exception>
    /// <exception cref="ArgumentException">The value is empty, blank or holds a character not allowed in a path.</exception>
    public FileSystemPath(string value)
    {
        if (value == null)
            throw new ArgumentNullException(nameof(value));
        if (value.Trim().Length == 0)
            throw new ArgumentException("A path can't be empty.", nameof(value));
        if (PathRules.RemoveExtendedPrefix(value).IndexOfAny(InvalidChars) >= 0)
            throw new ArgumentException($"The path '{value}' holds a character that a path can't hold.", nameof(value));
        Value = IOSettings.ExpandEnvironmentVariablesInFileSystemPaths ? Environment.ExpandEnvironmentVariables(value) : value;
    }

    public string Value { get; }

    internal string Key => PathRules.FullKey(Value);

    /// <summary>True when the text starts with the extended-length prefix \\?\.</summary>
    public bool IsExtendedPath() => Value.StartsWith(PathRules.ExtendedPrefix, StringComparison.Ordinal);

    /// <summary>The text with the extended-length prefix, for paths longer than MAX_PATH.</summary>
    public string GetExtendedPath() => PathRules.AddExtendedPrefix(Value);

    /// <summary>The text without the extended-length prefix.</summary>
    public string GetNonExtendedPath() => PathRules.RemoveExtendedPrefix(Value);

    public FileSystemPath GetExtendedFileSystemPath() => new FileSystemPath(GetExtendedPath());

    public FileSystemPath GetNonExtendedFileSystemPath() => new FileSystemPath(GetNonExtendedPath());

    /// <summary>The folder that holds this item; null for a root.</summary>
    public FolderPath? GetDirectoryName()
    {
        var parent = PathRules.FullParent(Value);
        return parent == null ? null : new FolderPath(parent);
    }

    /// <summary>The root of the path (C:\, \\server\share\ or /).</summary>
    /// <exception cref="InvalidOperationException">The path has no root.</exception>
    public FolderPath GetPathRoot()
    {
        var root = PathRules.Root(Value) ?? throw new InvalidOperationException($"The path '{Value}' has no root.");
        return new FolderPath(root);
    }

    /// <summary>The extension of the item's name with its dot (".txt"), or an empty string.</summary>
    public string GetFileExtension() => PathRules.Extension(Value);

    /// <summary>True when this path lies strictly under <paramref name="folder"/>.</summary>
    public bool IsDescendentOf(FileSystemPath folder) => PathRules.IsStrictlyUnder(Key, folder.Key);

    /// <summary>Equality with the extended-length prefix left out of both sides (the same as <see cref="Equals(FileSystemPath)"/>).</summary>
    public bool EqualsWhenNonExtended(FileSystemPath? other) => Equals(other);

    public bool Equals(FileSystemPath? other) => other is not null && PathRules.Compare(Key, other.Key) == 0;

    public override bool Equals(object? obj) => Equals(obj as FileSystemPath);

    public override int GetHashCode() => PathRules.Hash(Key);

    public int CompareTo(FileSystemPath? other) => other is null ? 1 : PathRules.Compare(Key, other.Key);

    int IComparable.CompareTo(object? obj) => CompareTo(obj as FileSystemPath);

    public override string ToString() => Value;

    public static bool operator ==(FileSystemPath? left, FileSystemPath? right) =>
        left is null ? right is null : left.Equals(right);

    public static bool operator !=(FileSystemPath? left, FileSystemPath? right) => !(left == right);

    public static implicit operator string(FileSystemPath? path) => path?.Value!;

    public static explicit operator FileSystemPath(string value) => value == null ? null! : new FileSystemPath(value);
}
