using System;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>
/// The name of one file or folder (no separators). Names compare without regard to case, as the
/// file system does.
/// </summary>
public readonly struct FileSystemName : IEquatable<FileSystemName>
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

    public bool Equals(FileSystemName other) => string.Equals(Value, other.Value, StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object? obj) => obj is FileSystemName other && Equals(other);

    public override int GetHashCode() => Value == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Value);

    public override string ToString() => Value ?? string.Empty;

    public static bool operator ==(FileSystemName left, FileSystemName right) => left.Equals(right);

    public static bool operator !=(FileSystemName left, FileSystemName right) => !left.Equals(right);
}
