using System;
using System.IO;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Contracts;

/// <summary>A file of a reference graph; two vertices are the same file when their paths are equal.</summary>
public sealed class LocalFileVertex : ILocalFileVertex, IEquatable<LocalFileVertex>
{
    public LocalFileVertex(FilePath path, bool isSelectedFile)
    {
        Path = path;
        IsSelectedFile = isSelectedFile;
    }

    public FilePath Path { get; }

    public string Name => System.IO.Path.GetFileName(Path.Value);

    public bool IsSelectedFile { get; }

    public bool IsFileMissing => !System.IO.File.Exists(Path.Value);

    public int ReferenceCount { get; set; }

    public long Size => IsFileMissing ? 0 : new FileInfo(Path.Value).Length;

    public bool Equals(LocalFileVertex? other) => other != null && Equals(Path, other.Path);

    public override bool Equals(object? obj) => Equals(obj as LocalFileVertex);

    public override int GetHashCode() => Path?.GetHashCode() ?? 0;

    public override string ToString() => Path?.ToString() ?? string.Empty;
}
