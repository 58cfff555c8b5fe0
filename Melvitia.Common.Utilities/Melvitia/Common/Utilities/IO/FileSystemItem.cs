using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Utilities.IO;

/// <summary>
/// A file or a folder, by its path.
/// </summary>
public sealed class FileSystemItem : IFileSystemItem
{
    public FileSystemItem(IFileSystemPath path, bool isFile)
    {
        Path = path ?? throw new ArgumentNullException(nameof(path));
        IsFile = isFile;
    }

    public IFileSystemPath Path { get; }

    public bool IsFile { get; }

    public override string ToString() => Path.Value;
}
