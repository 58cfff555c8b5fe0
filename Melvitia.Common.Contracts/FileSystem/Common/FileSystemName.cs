using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>
/// The name of one file or folder (no separators). Names compare without regard to case, as the
/// file system does.
/// </summary>
public sealed class FileSystemName : IEquatable<FileSystemName>
{
    private static readonly char[] InvalidCharacters = "<>:\"/\\|?*".ToCharArray();

    public FileSystemName(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        if (value.IndexOfAny(InvalidCharacters) >= 0 || value.IndexOf('\0') >= 0)
        {
            throw new ArgumentException($"'{value}' is not a valid file or folder name.", nameof(value));
        }

        Value = value;
    }

    public string Value { get; }

    /// <summary>The name as a path relative to its folder.</summary>
    public RelativePath RelativePath => new RelativePath(Value);

    public bool Equals(FileSystemName? other) => other is not null && string.Equals(Value, other.Value, StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object? obj) => obj is FileSystemName other && Equals(other);

    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Value);

    public override string ToString() => Value;

    public static bool operator ==(FileSystemName? left, FileSystemName? right) => left is null ? right is null : left.Equals(right);

    public static bool operator !=(FileSystemName? left, FileSystemName? right) => !(left == right);

    public static explicit operator RelativePath(FileSystemName name) => name.RelativePath;

    public static implicit operator string(FileSystemName name) => name.Value;
}
