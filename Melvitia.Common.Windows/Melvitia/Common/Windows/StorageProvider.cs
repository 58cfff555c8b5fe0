using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Provider;

namespace Melvitia.Common.Windows;

public sealed class StorageProvider : IStorageProvider
{
    public async Task<IStorageFolder> GetFolderFromPathAsync(string path)
        => await StorageFolder.GetFolderFromPathAsync(path).ConfigureAwait(false);

    public async Task<IStorageFile> GetFileFromPathAsync(string path)
        => await StorageFile.GetFileFromPathAsync(path).ConfigureAwait(false);

    public IReadOnlyList<StorageProviderSyncRootInfo> GetCurrentSyncRoots()
        => StorageProviderSyncRootManager.GetCurrentSyncRoots();

    public StorageProviderSyncRootInfo GetSyncRootInformationForFolder(IStorageFolder folder)
        => StorageProviderSyncRootManager.GetSyncRootInformationForFolder(folder);

    public StorageProviderSyncRootInfo GetSyncRootInformationForId(string id)
        => StorageProviderSyncRootManager.GetSyncRootInformationForId(id);

    public void RegisterSyncRoot(StorageProviderSyncRootInfo syncRootInformation)
        => StorageProviderSyncRootManager.Register(syncRootInformation);

    public void UnregisterSyncRoot(string id)
        => StorageProviderSyncRootManager.Unregister(id);

    public Task<IDictionary<string, StorageProviderItemProperty>> GetItemPropertiesAsync(IStorageItemProperties item)
    {
        if (!(item is IStorageItem storageItem))
        {
            throw new ArgumentException("The item is not a file or folder.", nameof(item));
        }

        IDictionary<string, StorageProviderItemProperty> result = StorageProviderItemProperties.Get(storageItem)
            .ToDictionary(p => p.Id.ToString(CultureInfo.InvariantCulture));
        return Task.FromResult(result);
    }

    public Task SetItemPropertiesAsync(IStorageItem item, IEnumerable<StorageProviderItemProperty> itemProperties)
        => StorageProviderItemProperties.SetAsync(item, itemProperties);
}
