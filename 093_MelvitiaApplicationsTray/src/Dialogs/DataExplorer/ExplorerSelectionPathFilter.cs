using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer;

/// <summary>
/// Keeps what an Explorer selection holds on the file system: shell namespace items (control panel,
/// libraries, ::{CLSID} paths) and relative or empty paths are dropped.
/// </summary>
internal static class ExplorerSelectionPathFilter
{
    /// <summary>The folder as a folder path, or null when it isn't a file system folder.</summary>
    public static FolderPath? GetFilteredFolderPath(string? folderPath)
        => IsFileSystemPath(folderPath) ? new FolderPath(folderPath!) : null;

    /// <summary>The selected files and folders that are on the file system, in selection order.</summary>
    public static IEnumerable<FileSystemPath> GetFilteredSelectedFiles(IEnumerable<ShellSelectedItem>? selectedItems)
        => (selectedItems ?? Enumerable.Empty<ShellSelectedItem>())
            .Where(item => IsFileSystemPath(item.Path))
            .Select(item => item.IsFolder ? (FileSystemPath)new FolderPath(item.Path) : new FilePath(item.Path))
            .ToList();

    private static bool IsFileSystemPath(string? path)
    {
        if (string.IsNullOrWhiteSpace(path) || path!.StartsWith("::", StringComparison.Ordinal))
        {
            return false;
        }

        try
        {
            return Path.IsPathRooted(path) && path.IndexOfAny(Path.GetInvalidPathChars()) < 0;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }
}
