using System;
using System.IO;

namespace Autodesk.Common.IO;

/// <summary>
/// A new, empty folder with a unique name under a parent folder (the user's temporary folder
/// unless given), deleted with its contents on disposal unless asked to keep it.
/// </summary>
public sealed class TempDirectory : IDisposable
{
    private readonly bool _deleteOnDispose;

    public TempDirectory()
        : this(null)
    {
    }

    /// <param name="prefix">The start of the folder's name, before a unique part.</param>
    /// <param name="suffix">The end of the folder's name, after the unique part.</param>
    /// <param name="deleteOnDispose">Whether disposing deletes the folder and its contents.</param>
    /// <param name="parentDirectory">Where the folder is made; the user's temporary folder when null or empty.</param>
    public TempDirectory(string? prefix, string? suffix = null, bool deleteOnDispose = true, string? parentDirectory = null)
    {
        _deleteOnDispose = deleteOnDispose;
        var parent = string.IsNullOrEmpty(parentDirectory) ? System.IO.Path.GetTempPath() : parentDirectory!;
        var path = System.IO.Path.Combine(parent, $"{prefix}{Guid.NewGuid():N}{suffix}");
        DirectoryInfo = System.IO.Directory.CreateDirectory(path);
    }

    public DirectoryInfo DirectoryInfo { get; }

    public string FullName => DirectoryInfo.FullName;

    public void Dispose()
    {
        if (_deleteOnDispose)
            Directory.DeleteDirectoryWithReadOnlyFiles(FullName, true);
    }
}
