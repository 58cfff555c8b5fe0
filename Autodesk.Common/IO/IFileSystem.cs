using System.Collections.Generic;
using System.IO;

namespace Autodesk.Common.IO;

/// <summary>The file-system queries that the code makes, behind an interface so they can be replaced.</summary>
public interface IFileSystem
{
    bool FileExists(string path);

    bool DirectoryExists(string path);

    /// <summary>The paths joined with the system's separator.</summary>
    string PathCombine(params string[] paths);

    /// <summary>The files and folders under the folder whose names match the pattern.</summary>
    IEnumerable<string> GetAllPaths(string path, string searchPattern, SearchOption searchOption);
}
