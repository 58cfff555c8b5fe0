// Stand-in for Windows.Storage.Provider.StorageProviderItemProperties of the Windows Runtime:
// custom properties of an item, kept in memory for the process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Windows.Storage.Provider;

public static class StorageProviderItemProperties
{
    private static readonly ConcurrentDictionary<string, StorageProviderItemProperty[]> _byPath = new ConcurrentDictionary<string, StorageProviderItemProperty[]>(StringComparer.OrdinalIgnoreCase);

    /// <summary>Replaces the whole custom property set of the item.</summary>
    public static Task SetAsync(IStorageItem item, IEnumerable<StorageProviderItemProperty> itemProperties)
    {
        _byPath[item.Path] = itemProperties.ToArray();
        return Task.CompletedTask;
    }

    public static IReadOnlyList<StorageProviderItemProperty> Get(IStorageItem item)
        => _byPath.TryGetValue(item.Path, out var properties) ? properties : Array.Empty<StorageProviderItemProperty>();
}
