// Stand-in for Windows.Storage.Provider.StorageProviderItemPropertyDefinition of the Windows Runtime.
namespace Windows.Storage.Provider;

public sealed class StorageProviderItemPropertyDefinition
{
    public int Id { get; set; }

    public string DisplayNameResource { get; set; } = string.Empty;
}
