using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Common.Logging;

namespace Melvitia.Common.Utilities.Interfaces;

public interface IFileSystemUtils
{
    bool IsDirectoryEmpty(string path);

    /// <summary>True if the folder exists, false if not, null when that can't be told (the reason goes out).</summary>
    bool? DirectoryExists(string path, out Exception? exception);

    /// <summary>True when the path is longer than the classic MAX_PATH limit.</summary>
    bool HasLongPath(string path);

    /// <summary>True when the path is longer than even an extended-length path may be.</summary>
    bool ExceedsMaxExtendedPathLength(string path);

    bool PathHasInvalidChars(string path);

    DriveType GetPathDriveType(string path);

    /// <summary>Creates the folder; returns the failure, or null on success.</summary>
    Exception? TryCreateDirectory(string path);

    /// <summary>Deletes the file, clearing its read-only flag if asked; false when it couldn't be deleted.</summary>
    bool SafeFileDelete(string path, bool removeReadOnly, ILogger? logger);

    /// <summary>Deletes the folder and everything in it, read-only items too; returns the paths left behind.</summary>
    IEnumerable<string> DeleteDirectoryWithReadOnlyFiles(string path, ILogger? logger);
}
