using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Common.Logging;

namespace Autodesk.Common.IO;

/// <summary>Folder helpers: paths relative to a root folder, descendants, and deleting a tree that holds read-only files.</summary>
public static class Directory
{
    /// <summary>What to do with one file while deleting a folder tree.</summary>
    public enum DeleteFilterResult
    {
        /// <summary>Delete the file after the filter's checks.</summary>
        DeleteFile,

        /// <summary>Delete the file; nothing about it needed checking.</summary>
        DeleteWithoutFilter,

        /// <summary>Keep the file (and so the folders that hold it).</summary>
        DoNotDelete,
    }

    /// <summary>The wildcard source of a mapping: it maps any path.</summary>
    public const string AnySource = "*";

    /// <summary>The folder of the program's entry assembly (of this library when there is none).</summary>
    public static string AssemblyDirectory =>
        Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? typeof(Directory).Assembly).Location)!;

    /// <summary>The path's key for comparing: backslashes, no extended prefix, no trailing separator.</summary>
    public static string NormalizePath(string path)
    {
        if (path == null)
            throw new ArgumentNullException(nameof(path));
        return PathRules.FullKey(path);
    }

    /// <summary>True when <paramref name="path"/> lies under <paramref name="folder"/>, or is it when <paramref name="orSame"/> is set.</summary>
    public static bool IsDescendentOf(string path, string folder, bool orSame = false)
    {
        if (path == null)
            throw new ArgumentNullException(nameof(path));
        if (folder == null)
            throw new ArgumentNullException(nameof(folder));
        var expand = IOSettings.DirectoryIsDescendentOfDefaultForExpandEnvironmentVariables;
        var key = PathRules.FullKey(expand ? Environment.ExpandEnvironmentVariables(path) : path);
        var folderKey = PathRules.FullKey(expand ? Environment.ExpandEnvironmentVariables(folder) : folder);
        return PathRules.IsStrictlyUnder(key, folderKey) || (orSame && PathRules.Compare(key, folderKey) == 0);
    }

    /// <summary>
    /// True for a usable relative path: not null, not rooted at a drive or server, no "." or ".."
    /// names, no character that a file name can't hold. The empty path (the root) is valid.
    /// </summary>
    public static bool IsValidRelativePath(string? relativePath)
    {
        if (relativePath == null || (relativePath.Length >= 2 && relativePath[1] == ':') || relativePath.StartsWith(@"\\", StringComparison.Ordinal))
            return false;
        var names = PathRules.RelativeKey(relativePath).Split('\\');
        if (names.Length == 1 && names[0].Length == 0)
            return true;
        return names.All(n => n.Length > 0 && n != "." && n != ".." && n.IndexOfAny(File.InvalidFileNameChars) < 0);
    }

    /// <summary>The path of <paramref name="fullPath"/> relative to <paramref name="rootFolder"/> (empty for the root itself).</summary>
    /// <exception cref="ArgumentException">The path doesn't lie under the root folder.</exception>
    /// <exception cref="PathTooLongException">The relative path is longer than <paramref name="maxPathLength"/>.</exception>
    public static string RelativePathFromFullPath(string rootFolder, string fullPath, int maxPathLength = int.MaxValue) =>
        RelativePathFromFullPath(rootFolder, fullPath, null, RelativePath.Empty, out _, maxPathLength);

    /// <summary>As above, but a path outside the root may go through the mappings (see <see cref="TryGetRelativePathFromFullPath(string, string, IEnumerable{Mapping{string, string}}, int)"/>).</summary>
    public static string RelativePathFromFullPath(string rootFolder, string fullPath, IEnumerable<Mapping<string, string>>? mappings, int maxPathLength) =>
        RelativePathFromFullPath(rootFolder, fullPath, mappings, RelativePath.Empty, out _, maxPathLength);

    /// <summary>As above; <paramref name="mapped"/> tells whether the path lay outside the root and went through a mapping.</summary>
    public static string RelativePathFromFullPath(string rootFolder, string fullPath, IEnumerable<Mapping<string, string>>? mappings, RelativePath additionalRootPath, out bool mapped, int maxPathLength)
    {
        var result = TryGetRelativePathFromFullPath(rootFolder, fullPath, mappings, additionalRootPath, out mapped, int.MaxValue)
            ?? throw new ArgumentException($"'{fullPath}' doesn't lie under '{rootFolder}' and no mapping takes it.", nameof(fullPath));
        if (result.Length > maxPathLength)
            throw new PathTooLongException($"The relative path '{result}' is longer than {maxPathLength} characters.");
        return result;
    }

    /// <summary>The path relative to the root folder (the full path's own text, separators as given), or null when it doesn't lie under it or is longer than <paramref name="maxPathLength"/>.</summary>
    public static string? TryGetRelativePathFromFullPath(string rootFolder, string fullPath, int maxPathLength = int.MaxValue)
    {
        if (rootFolder == null)
            throw new ArgumentNullException(nameof(rootFolder));
        if (fullPath == null)
            throw new ArgumentNullException(nameof(fullPath));
        var rootKey = PathRules.FullKey(rootFolder);
        var key = PathRules.FullKey(fullPath);
        if (PathRules.Compare(key, rootKey) == 0)
            return string.Empty;
        if (!PathRules.IsStrictlyUnder(key, rootKey))
            return null;
        var relative = PathRules.RemoveExtendedPrefix(fullPath).Substring(rootKey.Length, key.Length - rootKey.Length).TrimStart(PathRules.Separators);
        return relative.Length > maxPathLength ? null : relative;
    }

    /// <summary>
    /// As <see cref="TryGetRelativePathFromFullPath(string, string)"/>, but a path outside the root
    /// goes through the first mapping whose source folder holds it (or a "*" mapping, under which
    /// it keeps its path without its root); null when nothing maps it or the result is longer
    /// than <paramref name="maxRecursion"/> characters.
    /// </summary>
    public static string? TryGetRelativePathFromFullPath(string rootFolder, string fullPath, IEnumerable<Mapping<string, string>>? mappings, int maxRecursion) =>
        TryGetRelativePathFromFullPath(rootFolder, fullPath, mappings, RelativePath.Empty, out _, maxRecursion);

    /// <summary>
    /// The path relative to the root folder, under <paramref name="pathRelativeTo"/>; a path
    /// outside the root goes through the mappings (see the overload above), and then
    /// <paramref name="mapped"/> is true and the result is relative to the mapping's destination's root.
    /// </summary>
    public static string? TryGetRelativePathFromFullPath(string rootFolder, string fullPath, IEnumerable<Mapping<string, string>>? mappings, RelativePath pathRelativeTo, out bool mapped, int maxRecursion)
    {
        mapped = false;
        string? result;
        var inRoot = TryGetRelativePathFromFullPath(rootFolder, fullPath);
        if (inRoot != null)
        {
            result = PathRules.Join(pathRelativeTo?.Value ?? string.Empty, inRoot);
        }
        else
        {
            result = MapOutsidePath(fullPath, mappings);
            mapped = result != null;
        }
        return result == null || result.Length > maxRecursion ? null : result;
    }

    /// <summary>
    /// Where a relative path goes under the mappings: the first mapping whose source folder holds
    /// it puts the rest under its destination; else a "*" mapping puts the whole path under its
    /// destination; else it goes under <paramref name="defaultRelativePath"/>.
    /// </summary>
    public static RelativePath RelativePathFromRelativePath(RelativePath sourceRelativePath, RelativePath defaultRelativePath, IEnumerable<Mapping<string, string>>? mappings)
    {
        if (sourceRelativePath == null)
            throw new ArgumentNullException(nameof(sourceRelativePath));
        if (defaultRelativePath == null)
            throw new ArgumentNullException(nameof(defaultRelativePath));
        var list = mappings?.Where(m => m != null).ToList() ?? new List<Mapping<string, string>>();
        foreach (var mapping in list.Where(m => m.Source != AnySource))
        {
            var source = new RelativePath(mapping.Source ?? string.Empty);
            if (sourceRelativePath.Equals(source) || sourceRelativePath.IsDescendentOf(source))
            {
                var rest = sourceRelativePath.Key.Substring(source.Key.Length).TrimStart('\\');
                return new RelativePath(PathRules.Join(mapping.Destination ?? string.Empty, rest));
            }
        }
        var any = list.FirstOrDefault(m => m.Source == AnySource);
        return new RelativePath(PathRules.Join(any?.Destination ?? defaultRelativePath.Value, sourceRelativePath.Value));
    }

    /// <summary>
    /// Deletes a folder tree, read-only files included. <paramref name="includeBaseDirectory"/> off
    /// keeps the files right in the folder; <paramref name="deleteContentsOnly"/> keeps the folder
    /// itself. Failures are logged and don't stop the rest.
    /// </summary>
    public static void DeleteDirectoryWithReadOnlyFiles(string directory, bool includeBaseDirectory, bool deleteContentsOnly, ILogger? logger) =>
        DeleteDirectoryWithReadOnlyFiles(directory, includeBaseDirectory, deleteContentsOnly, null, null, null, logger);

    /// <inheritdoc cref="DeleteDirectoryWithReadOnlyFiles(string, bool, bool, ILogger)"/>
    public static void DeleteDirectoryWithReadOnlyFiles(string directory, bool includeBaseDirectory, ILogger? logger) =>
        DeleteDirectoryWithReadOnlyFiles(directory, includeBaseDirectory, false, null, null, null, logger);

    /// <summary>
    /// As the overload above; <paramref name="filter"/> decides for each file (given the path, the
    /// set of files kept so far and <paramref name="callbackData"/>); files kept and items that
    /// couldn't be deleted are added to <paramref name="failedFilesAndFolders"/>.
    /// </summary>
    public static void DeleteDirectoryWithReadOnlyFiles(
        string directory,
        bool includeBaseDirectory,
        bool deleteContentsOnly = false,
        Func<string, HashSet<string>, object?, DeleteFilterResult>? filter = null,
        object? callbackData = null,
        HashSet<string>? failedFilesAndFolders = null,
        ILogger? logger = null)
    {
        if (directory == null)
            throw new ArgumentNullException(nameof(directory));
        if (!System.IO.Directory.Exists(directory))
            return;
        var kept = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var failed = failedFilesAndFolders ?? new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        DeleteTree(directory, isBase: true, includeBaseDirectory, filter, callbackData, kept, failed, logger);
        if (!deleteContentsOnly && includeBaseDirectory)
            TryDeleteFolder(directory, failed, logger);
    }

    private static void DeleteTree(string folder, bool isBase, bool includeBaseDirectory, Func<string, HashSet<string>, object?, DeleteFilterResult>? filter,
        object? callbackData, HashSet<string> kept, HashSet<string> failed, ILogger? logger)
    {
        if (!isBase || includeBaseDirectory)
        {
            foreach (var file in System.IO.Directory.GetFiles(folder))
            {
                if (filter != null && filter(file, kept, callbackData) == DeleteFilterResult.DoNotDelete)
                {
                    kept.Add(file);
                    failed.Add(file);
                    continue;
                }
                if (!File.SafeDelete(file, false, logger))
                    failed.Add(file);
            }
        }
        foreach (var sub in System.IO.Directory.GetDirectories(folder))
        {
            DeleteTree(sub, isBase: false, includeBaseDirectory, filter, callbackData, kept, failed, logger);
            if (!System.IO.Directory.EnumerateFileSystemEntries(sub).Any())
                TryDeleteFolder(sub, failed, logger);
        }
    }

    private static void TryDeleteFolder(string folder, HashSet<string> failed, ILogger? logger)
    {
        try
        {
            var info = new DirectoryInfo(folder);
            if ((info.Attributes & FileAttributes.ReadOnly) != 0)
                info.Attributes &= ~FileAttributes.ReadOnly;
            if (!info.EnumerateFileSystemInfos().Any())
                info.Delete();
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            logger?.Log(LogType.Warning, null, null, e, "Could not delete folder {FolderPath}", folder);
            failed.Add(folder);
        }
    }

    private static string? MapOutsidePath(string fullPath, IEnumerable<Mapping<string, string>>? mappings)
    {
        if (mappings == null)
            return null;
        var list = mappings.Where(m => m != null).ToList();
        foreach (var mapping in list.Where(m => m.Source != AnySource && m.Source != null))
        {
            var rest = TryGetRelativePathFromFullPath(mapping.Source, fullPath);
            if (rest != null)
                return PathRules.Join(mapping.Destination ?? string.Empty, rest);
        }
        var any = list.FirstOrDefault(m => m.Source == AnySource);
        if (any == null)
            return null;
        var bare = PathRules.FullKey(fullPath);
        var root = PathRules.Root(bare);
        var withoutRoot = root == null ? bare : bare.Substring(PathRules.FullKey(root).Length);
        return PathRules.Join(any.Destination ?? string.Empty, withoutRoot.TrimStart('\\'));
    }
}
