using Autodesk.Common.IO;

namespace Melvitia.Common.Utilities.IO;

/// <summary>
/// Makes file and folder items.
/// </summary>
public interface IFileSystemItemFactory
{
    IFileSystemItem CreateFileItem(FilePath path);

    IFileSystemItem CreateFolderItem(FolderPath path);
}
