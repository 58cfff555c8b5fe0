// Stand-in for Windows.Storage.IStorageFile of the Windows Runtime.
namespace Windows.Storage;

public interface IStorageFile : IStorageItem
{
}
