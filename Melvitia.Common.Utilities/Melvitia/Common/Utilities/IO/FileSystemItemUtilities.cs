using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;

namespace Melvitia.Common.Utilities.IO;

/// <summary>
/// Turns paths into file system items and back.
/// </summary>
public static class FileSystemItemUtilities
{
    public static bool IsFolder(this IFileSystemItem item) => !item.IsFile;

    public static IEnumerable<IFileSystemPath> AsFileSystemPaths(this IEnumerable<IFileSystemItem> items)
        => items.Select(item => item.Path).ToList();

    public static IEnumerable<IFileSystemItem> CreateFileItems(IFileSystemItemFactory factory, IEnumerable<FilePath> files)
    {
        if (factory == null)
            throw new ArgumentNullException(nameof(factory));
        return files.Select(factory.CreateFileItem).ToList();
    }

    /// <summary>
    /// A <see cref="FilePath"/> is a file and a <see cref="FolderPath"/> a folder; any other path is a
    /// folder when a folder of that name exists on disk, and a file otherwise.
    /// </summary>
    public static IEnumerable<IFileSystemItem> CreateItems(IFileSystemItemFactory factory, IEnumerable<IFileSystemPath> paths)
    {
        if (factory == null)
            throw new ArgumentNullException(nameof(factory));
        return paths.Select(path => path switch
        {
            FilePath file => factory.CreateFileItem(file),
            FolderPath folder => factory.CreateFolderItem(folder),
            _ when System.IO.Directory.Exists(path.Value) => factory.CreateFolderItem(new FolderPath(path.Value)),
            _ => factory.CreateFileItem(new FilePath(path.Value)),
        }).ToList();
    }
}
