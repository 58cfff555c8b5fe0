using Autodesk.Common.IO;

namespace Melvitia.Common.Utilities.IO;

/// <summary>
/// Makes file and folder items.
/// </summary>
public sealed class FileSystemItemFactory : IFileSystemItemFactory
{
    public IFileSystemItem CreateFileItem(FilePath path) => new FileSystemItem(path, isFile: true);

    public IFileSystemItem CreateFolderItem(FolderPath path) => new FileSystemItem(path, isFile: false);
}
