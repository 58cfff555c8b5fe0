// Stand-in for Windows.Storage.StorageFile of the Windows Runtime: a file on disk.
using System.IO;
using System.Threading.Tasks;

namespace Windows.Storage;

public sealed class StorageFile : IStorageFile, IStorageItemProperties
{
    private StorageFile(string path)
    {
        Path = System.IO.Path.GetFullPath(path);
        Name = System.IO.Path.GetFileName(Path);
    }

    public string Name { get; }

    public string Path { get; }

    public string DisplayName => System.IO.Path.GetFileNameWithoutExtension(Path);

    /// <exception cref="FileNotFoundException">No file is at the path.</exception>
    public static Task<StorageFile> GetFileFromPathAsync(string path)
        => File.Exists(path)
            ? Task.FromResult(new StorageFile(path))
            : Task.FromException<StorageFile>(new FileNotFoundException("The file does not exist.", path));
}
