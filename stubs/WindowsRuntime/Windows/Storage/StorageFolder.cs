// Stand-in for Windows.Storage.StorageFolder of the Windows Runtime: a folder on disk.
using System.IO;
using System.Threading.Tasks;

namespace Windows.Storage;

public sealed class StorageFolder : IStorageFolder, IStorageItemProperties
{
    private StorageFolder(string path)
    {
        Path = System.IO.Path.GetFullPath(path);
        Name = System.IO.Path.GetFileName(Path.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar));
    }

    public string Name { get; }

    public string Path { get; }

    public string DisplayName => Name;

    /// <exception cref="FileNotFoundException">No folder is at the path.</exception>
    public static Task<StorageFolder> GetFolderFromPathAsync(string path)
        => Directory.Exists(path)
            ? Task.FromResult(new StorageFolder(path))
            : Task.FromException<StorageFolder>(new FileNotFoundException("The folder does not exist.", path));
}
