using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities.Interfaces;

namespace Melvitia.Common.Utilities.IO;

public sealed class FileSystemUtils : IFileSystemUtils
{
    /// <summary>The classic path limit (MAX_PATH less the terminating null).</summary>
    public const int MaxPathLength = 259;

    /// <summary>The limit of an extended-length (\\?\) path.</summary>
    public const int MaxExtendedPathLength = 32767;

    public bool IsDirectoryEmpty(string path) => !Directory.EnumerateFileSystemEntries(path).Any();

    public bool? DirectoryExists(string path, out Exception? exception)
    {
        exception = null;
        try
        {
            if (Directory.Exists(path))
            {
                return true;
            }

            // Exists hides access problems; asking for the attributes tells them apart.
            var attributes = File.GetAttributes(path);
            return (attributes & FileAttributes.Directory) != 0;
        }
        catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
        {
            return false;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
        {
            exception = ex;
            return null;
        }
    }

    public bool HasLongPath(string path) => path != null && path.Length > MaxPathLength;

    public bool ExceedsMaxExtendedPathLength(string path) => path != null && path.Length > MaxExtendedPathLength;

    public bool PathHasInvalidChars(string path) => path.IndexOfAny(Path.GetInvalidPathChars()) >= 0;

    public DriveType GetPathDriveType(string path)
    {
        var root = Path.GetPathRoot(Path.GetFullPath(path));
        return string.IsNullOrEmpty(root) ? DriveType.Unknown : new DriveInfo(root).DriveType;
    }

    public Exception? TryCreateDirectory(string path)
    {
        try
        {
            Directory.CreateDirectory(path);
            return null;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
        {
            return ex;
        }
    }

    public bool SafeFileDelete(string path, bool removeReadOnly, ILogger? logger)
    {
        try
        {
            if (!File.Exists(path))
            {
                return true;
            }

            if (removeReadOnly)
            {
                File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
            }

            File.Delete(path);
            return true;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            logger?.Log(LogType.Warn, "Could not delete {Path}: {Error}", path, ex.Message);
            return false;
        }
    }

    public IEnumerable<string> DeleteDirectoryWithReadOnlyFiles(string path, ILogger? logger)
    {
        var notDeleted = new List<string>();
        if (Directory.Exists(path))
        {
            DeleteTree(new DirectoryInfo(path), notDeleted, logger);
        }

        return notDeleted;
    }

    private static void DeleteTree(DirectoryInfo folder, List<string> notDeleted, ILogger? logger)
    {
        foreach (var file in folder.EnumerateFiles())
        {
            try
            {
                file.Attributes = FileAttributes.Normal;
                file.Delete();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                logger?.Log(LogType.Warn, "Could not delete {Path}: {Error}", file.FullName, ex.Message);
                notDeleted.Add(file.FullName);
            }
        }

        foreach (var child in folder.EnumerateDirectories())
        {
            DeleteTree(child, notDeleted, logger);
        }

        try
        {
            folder.Attributes = FileAttributes.Directory;
            folder.Delete(false);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            if (notDeleted.Count == 0 || !notDeleted.Any(p => p.StartsWith(folder.FullName, StringComparison.OrdinalIgnoreCase)))
            {
                logger?.Log(LogType.Warn, "Could not delete {Path}: {Error}", folder.FullName, ex.Message);
                notDeleted.Add(folder.FullName);
            }
        }
    }
}
