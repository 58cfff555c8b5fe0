// Stand-in for the sync root policy enums of Windows.Storage.Provider of the Windows Runtime.
namespace Windows.Storage.Provider;

public enum StorageProviderHydrationPolicy
{
    Partial = 0,
    Progressive = 1,
    Full = 2,
    AlwaysFull = 3
}
