namespace Autodesk.Common.IO;

/// <summary>Conversions from text to the path types, and the path rules for the path interfaces.</summary>
public static class PathExtensionMethods
{
    public static FileSystemPath ToFileSystemPath(this string path) => new FileSystemPath(path);

    public static FilePath ToFilePath(this string path) => new FilePath(path);

    public static FolderPath ToFolderPath(this string path) => new FolderPath(path);

    public static RelativePath ToRelativePath(this string path) => new RelativePath(path);

    public static FolderRelativePath ToFolderRelativePath(this string path) => new FolderRelativePath(path);

    /// <summary>The extension of the file's name with its dot, or an empty string.</summary>
    public static string GetFileExtension(this IFileSystemPath path) => PathRules.Extension(path.Value);

    /// <inheritdoc cref="RelativePath.GetParentFolder"/>
    public static RelativePath? GetParentFolder(this IRelativePath path) => new RelativePath(path.Value).GetParentFolder();

    /// <inheritdoc cref="RelativePath.IsDescendentOf"/>
    public static bool IsDescendentOf(this IRelativePath path, IRelativePath ancestor) => new RelativePath(path.Value).IsDescendentOf(ancestor);
}
