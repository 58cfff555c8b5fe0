// Stand-in for Windows.Storage.IStorageFolder of the Windows Runtime.
namespace Windows.Storage;

public interface IStorageFolder : IStorageItem
{
}
