using System;
using System.Collections.Generic;

namespace Autodesk.Common.IO;

/// <summary>A full path known to name a folder.</summary>
[Serializable]
public class FolderPath : FileSystemPath
{
    public FolderPath(string value)
        : base(value)
    {
    }

    public FolderPath GetExtendedFolderPath() => new FolderPath(GetExtendedPath());

    /// <summary>
    /// The folders strictly between this folder and <paramref name="descendant"/>, from the top down
    /// (C:\a and C:\a\b\c\d give C:\a\b and C:\a\b\c).
    /// </summary>
    /// <exception cref="ArgumentException">The descendant doesn't lie under this folder.</exception>
    public IEnumerable<FolderPath> GetIntermediateFolderPaths(FolderPath descendant)
    {
        if (descendant == null)
            throw new ArgumentNullException(nameof(descendant));
        if (!descendant.IsDescendentOf(this))
            throw new ArgumentException($"'{descendant.Value}' doesn't lie under '{Value}'.", nameof(descendant));
        var folders = new List<FolderPath>();
        for (var parent = descendant.GetDirectoryName(); parent != null && !parent.Equals(this); parent = parent.GetDirectoryName())
            folders.Insert(0, parent);
        return folders;
    }

    public static explicit operator FolderPath(string value) => value == null ? null! : new FolderPath(value);
}
