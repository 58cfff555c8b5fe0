using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Provider;

namespace Melvitia.Common.Windows;

/// <summary>The Windows storage-provider (sync root and item property) calls, behind an interface.</summary>
public interface IStorageProvider
{
    Task<IStorageFolder> GetFolderFromPathAsync(string path);

    Task<IStorageFile> GetFileFromPathAsync(string path);

    IReadOnlyList<StorageProviderSyncRootInfo> GetCurrentSyncRoots();

    StorageProviderSyncRootInfo GetSyncRootInformationForFolder(IStorageFolder folder);

    StorageProviderSyncRootInfo GetSyncRootInformationForId(string id);

    void RegisterSyncRoot(StorageProviderSyncRootInfo syncRootInformation);

    void UnregisterSyncRoot(string id);

    /// <summary>The item's custom properties, keyed by property id as decimal text.</summary>
    Task<IDictionary<string, StorageProviderItemProperty>> GetItemPropertiesAsync(IStorageItemProperties item);

    /// <summary>Replaces the item's whole custom property set.</summary>
    Task SetItemPropertiesAsync(IStorageItem item, IEnumerable<StorageProviderItemProperty> itemProperties);
}
