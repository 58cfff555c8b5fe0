using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.Common.IO.Implementation;

/// <summary>
/// <see cref="IFileSystem"/> on the machine's file system. Outside Windows a path written with '\'
/// is read with the system's separator.
/// </summary>
public sealed class FileSystem : IFileSystem
{
    private static string Local(string path) =>
        Environment.OSVersion.Platform == PlatformID.Win32NT || path == null ? path : path.Replace('\\', Path.DirectorySeparatorChar);

    public bool FileExists(string path) => System.IO.File.Exists(Local(path));

    public bool DirectoryExists(string path) => System.IO.Directory.Exists(Local(path));

    public string PathCombine(params string[] paths) => Path.Combine(paths);

    public IEnumerable<string> GetAllPaths(string path, string searchPattern, SearchOption searchOption) =>
        System.IO.Directory.EnumerateFileSystemEntries(Local(path), searchPattern, searchOption);
}
