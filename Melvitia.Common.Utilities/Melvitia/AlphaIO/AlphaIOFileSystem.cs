using System.Collections.Generic;
using System.IO;
using Autodesk.Common.IO;

namespace Melvitia.AlphaIO;

/// <summary>The file system through System.IO, for paths of any length (extended-length forms are accepted).</summary>
public sealed class AlphaIOFileSystem : IFileSystem
{
    public bool FileExists(string path) => System.IO.File.Exists(path);

    public bool DirectoryExists(string path) => System.IO.Directory.Exists(path);

    public string PathCombine(params string[] paths) => Path.Combine(paths);

    public IEnumerable<string> GetAllPaths(string path, string searchPattern, SearchOption searchOption)
        => System.IO.Directory.EnumerateFileSystemEntries(path, searchPattern, searchOption);
}
