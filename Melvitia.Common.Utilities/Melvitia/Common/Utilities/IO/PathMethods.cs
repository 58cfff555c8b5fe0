using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Common.Utilities.IO;

/// <summary>
/// Name parts of full and relative paths; a missing path or parent gives null.
/// </summary>
public static class PathMethods
{
    public static FolderPath? GetDirectoryName(IFileSystemPath? path)
        => path == null ? null : new FileSystemPath(path.Value).GetDirectoryName();

    public static FolderRelativePath? GetDirectoryName(RelativePath? path) => path?.GetDirectoryName();

    public static FileSystemName GetFileName(RelativePath path) => new FileSystemName(path.GetFileName());

    public static string GetFileExtension(IFileSystemPath path) => path.GetFileExtension();
}
