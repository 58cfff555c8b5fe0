// Stand-in for Windows.Storage.Provider.StorageProviderPopulationPolicy of the Windows Runtime.
namespace Windows.Storage.Provider;

public enum StorageProviderPopulationPolicy
{
    Full = 1,
    AlwaysFull = 2
}
