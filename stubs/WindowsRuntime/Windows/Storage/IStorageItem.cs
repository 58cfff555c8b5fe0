// Stand-in for Windows.Storage.IStorageItem of the Windows Runtime.
namespace Windows.Storage;

public interface IStorageItem
{
    string Name { get; }

    string Path { get; }
}
