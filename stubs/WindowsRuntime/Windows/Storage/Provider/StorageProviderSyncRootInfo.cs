// Stand-in for Windows.Storage.Provider.StorageProviderSyncRootInfo of the Windows Runtime.
using System.Collections.Generic;
using Windows.Storage.Streams;

namespace Windows.Storage.Provider;

public sealed class StorageProviderSyncRootInfo
{
    public string Id { get; set; } = string.Empty;

    public IStorageFolder? Path { get; set; }

    public string DisplayNameResource { get; set; } = string.Empty;

    public string IconResource { get; set; } = string.Empty;

    public string Version { get; set; } = string.Empty;

    public IBuffer? Context { get; set; }

    public StorageProviderHydrationPolicy HydrationPolicy { get; set; }

    public StorageProviderHydrationPolicyModifier HydrationPolicyModifier { get; set; }

    public StorageProviderPopulationPolicy PopulationPolicy { get; set; }

    public StorageProviderInSyncPolicy InSyncPolicy { get; set; }

    public StorageProviderHardlinkPolicy HardlinkPolicy { get; set; }

    public bool ShowSiblingsAsGroup { get; set; }

    public IList<StorageProviderItemPropertyDefinition> StorageProviderItemPropertyDefinitions { get; } = new List<StorageProviderItemPropertyDefinition>();
}
