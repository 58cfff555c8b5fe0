// Stand-in for Windows.Storage.IStorageItemProperties of the Windows Runtime.
namespace Windows.Storage;

public interface IStorageItemProperties
{
    string DisplayName { get; }
}
