using System;

namespace Autodesk.Common.IO;

/// <summary>A relative path known to name a folder.</summary>
[Serializable]
public class FolderRelativePath : RelativePath, IFolderRelativePath
{
    public FolderRelativePath(string value)
        : base(value)
    {
    }

    public static explicit operator FolderRelativePath(string value) => value == null ? null! : new FolderRelativePath(value);
}
