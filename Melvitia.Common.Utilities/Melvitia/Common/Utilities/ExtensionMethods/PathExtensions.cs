using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;

namespace Melvitia.Common.Utilities.ExtensionMethods;

/// <summary>Texts as typed paths, and path forms.</summary>
public static class PathExtensions
{
    public static IReadOnlyCollection<FilePath> ToFilePaths(this IEnumerable<string> paths) => paths.Select(p => new FilePath(p)).ToList();

    public static IReadOnlyCollection<FolderPath> ToFolderPaths(this IEnumerable<string> paths) => paths.Select(p => new FolderPath(p)).ToList();

    public static IEnumerable<FileSystemPath> ToFileSystemPaths(this IEnumerable<string> paths) => paths.Select(p => new FileSystemPath(p));

    /// <summary>The same path in its extended-length (\\?\) form.</summary>
    public static FileSystemPath GetExtendedFileSystemPath(this FileSystemPath path) => new FileSystemPath(path.Value.GetExtendedPath());

    /// <summary>The file's extension as analytics records it: lower case, without the dot; empty when it has none.</summary>
    public static string GetAnalyticsFileExtension(this FileInfo file) => file.Extension.TrimStart('.').ToLowerInvariant();
}
