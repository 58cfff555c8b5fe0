using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public static class FileSystemNameExtensions
{
    private static readonly char[] Separators = { '\\', '/' };

    public static FileSystemName ToFileSystemName(this string name) => new FileSystemName(name);

    /// <summary>The last name of the path (C:\a\b.txt gives b.txt; a trailing separator is ignored); empty for a drive root.</summary>
    public static FileSystemName GetFileName(this IFileSystemPath path)
    {
        var trimmed = path.Value.TrimEnd(Separators);
        var name = trimmed.Substring(trimmed.LastIndexOfAny(Separators) + 1);
        return new FileSystemName(name.Length == 2 && name[1] == ':' ? string.Empty : name);
    }
}
