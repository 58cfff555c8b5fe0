using System;

namespace Autodesk.Common.IO;

/// <summary>A relative path known to name a file.</summary>
[Serializable]
public class FileRelativePath : RelativePath, IFileRelativePath
{
    /// <exception cref="ArgumentException">The value is empty (the root is a folder) or a full path.</exception>
    public FileRelativePath(string value)
        : base(value)
    {
        if (!IsSet)
            throw new ArgumentException("A file's relative path can't be empty.", nameof(value));
    }

    public static explicit operator FileRelativePath(string value) => value == null ? null! : new FileRelativePath(value);
}
