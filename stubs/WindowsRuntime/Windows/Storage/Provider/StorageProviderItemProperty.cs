// Stand-in for Windows.Storage.Provider.StorageProviderItemProperty of the Windows Runtime.
namespace Windows.Storage.Provider;

public sealed class StorageProviderItemProperty
{
    public int Id { get; set; }

    public string Value { get; set; } = string.Empty;

    public string IconResource { get; set; } = string.Empty;
}
