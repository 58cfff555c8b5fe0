using System;

namespace Autodesk.Common.IO;

/// <summary>A full path known to name a file.</summary>
[Serializable]
public class FilePath : FileSystemPath, IFilePath
{
    public FilePath(string value)
        : base(value)
    {
    }

    public FilePath GetExtendedFilePath() => new FilePath(GetExtendedPath());

    public static explicit operator FilePath(string value) => value == null ? null! : new FilePath(value);
}
