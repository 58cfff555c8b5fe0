using Autodesk.Common.IO;

namespace Melvitia.Common.Utilities.IO;

/// <summary>
/// A file or a folder, by its path.
/// </summary>
public interface IFileSystemItem
{
    IFileSystemPath Path { get; }

    bool IsFile { get; }
}
