using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Melvitia.Common.Utilities.Reset.Utils;

/// <summary>Folder work of the reset steps.</summary>
public static class FolderOperations
{
    /// <summary>Deletes the folder and all it holds, read-only items too; returns what could not be deleted.</summary>
    public static IReadOnlyCollection<string> DeleteFolder(string folder)
    {
        var leftOver = new List<string>();
        if (Directory.Exists(folder))
        {
            DeleteTree(new DirectoryInfo(folder), leftOver, deleteRoot: true);
        }

        return leftOver;
    }

    /// <summary>Deletes what the folder holds but keeps the folder; returns what could not be deleted.</summary>
    public static IReadOnlyCollection<string> EmptyFolder(string folder)
    {
        var leftOver = new List<string>();
        if (Directory.Exists(folder))
        {
            DeleteTree(new DirectoryInfo(folder), leftOver, deleteRoot: false);
        }

        return leftOver;
    }

    /// <summary>
    /// Renames the folder aside (a name with the time appended), which fails while a program
    /// holds a file in it open; returns the new name, or null when the rename failed.
    /// </summary>
    public static string? TryRenameAside(string folder, DateTime now)
    {
        var aside = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
            + ".reset-" + now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
        try
        {
            Directory.Move(folder, aside);
            return aside;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            return null;
        }
    }

    private static void DeleteTree(DirectoryInfo folder, List<string> leftOver, bool deleteRoot)
    {
        var countBefore = leftOver.Count;
        foreach (var file in folder.GetFiles())
        {
            try
            {
                file.Attributes = FileAttributes.Normal;
                file.Delete();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                leftOver.Add(file.FullName);
            }
        }

        foreach (var child in folder.GetDirectories())
        {
            DeleteTree(child, leftOver, deleteRoot: true);
        }

        if (!deleteRoot || leftOver.Count > countBefore)
        {
            return;
        }

        try
        {
            folder.Attributes = FileAttributes.Directory;
            folder.Delete(false);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            leftOver.Add(folder.FullName);
        }
    }
}
