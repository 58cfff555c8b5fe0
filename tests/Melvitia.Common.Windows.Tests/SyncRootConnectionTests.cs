using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Melvitia.Common.Windows;
using Windows.Storage;
using Windows.Storage.Provider;
using Xunit;

namespace Melvitia.Common.Windows.Tests;

public sealed class SyncRootConnectionTests : IDisposable
{
    private const string UserSid = "S-1-5-21-test";

    private readonly string _folder = Path.Combine(Path.GetTempPath(), "SyncRootConnectionTests-" + Guid.NewGuid().ToString("N"));

    private sealed class RootsProvider : IStorageProvider
    {
        private readonly IReadOnlyList<StorageProviderSyncRootInfo> _roots;

        public RootsProvider(params StorageProviderSyncRootInfo[] roots) => _roots = roots;

        public IReadOnlyList<StorageProviderSyncRootInfo> GetCurrentSyncRoots() => _roots;

        public Task<IStorageFolder> GetFolderFromPathAsync(string path) => throw new NotSupportedException();
        public Task<IStorageFile> GetFileFromPathAsync(string path) => throw new NotSupportedException();
        public StorageProviderSyncRootInfo GetSyncRootInformationForFolder(IStorageFolder folder) => throw new NotSupportedException();
        public StorageProviderSyncRootInfo GetSyncRootInformationForId(string id) => throw new NotSupportedException();
        public void RegisterSyncRoot(StorageProviderSyncRootInfo syncRootInformation) => throw new NotSupportedException();
        public void UnregisterSyncRoot(string id) => throw new NotSupportedException();
        public Task<IDictionary<string, StorageProviderItemProperty>> GetItemPropertiesAsync(IStorageItemProperties item) => throw new NotSupportedException();
        public Task SetItemPropertiesAsync(IStorageItem item, IEnumerable<StorageProviderItemProperty> itemProperties) => throw new NotSupportedException();
    }

    public SyncRootConnectionTests() => Directory.CreateDirectory(_folder);

    public void Dispose() => Directory.Delete(_folder, true);

    private static StorageProviderSyncRootInfo Root(string id, string path)
    {
        Directory.CreateDirectory(path);
        return new StorageProviderSyncRootInfo { Id = id, Path = StorageFolder.GetFolderFromPathAsync(path).Result };
    }

    private static SyncRootConnection Connection(params StorageProviderSyncRootInfo[] roots)
        => new(new CloudFilterApi(), new RootsProvider(roots), new MelvitiaSyncRoot(UserSid));

    [Fact]
    public void Our_roots_are_connected_and_disconnected_and_other_roots_are_left_alone()
    {
        var ours = Root(MelvitiaSyncRoot.IdPrefix + "drive!" + UserSid + "!User", Path.Combine(_folder, "ours"));
        var othersPath = Path.Combine(_folder, "others");
        var others = Root("OtherProvider!drive!" + UserSid + "!User", othersPath);
        Directory.Delete(othersPath);

        var connection = Connection(ours, others);

        connection.ConnectSyncRoots();
        connection.DisconnectSyncRoots();
        connection.DisconnectSyncRoots();
    }

    [Fact]
    public void A_root_that_cannot_be_connected_throws()
    {
        var path = Path.Combine(_folder, "gone");
        var ours = Root(MelvitiaSyncRoot.IdPrefix + "drive!" + UserSid + "!User", path);
        Directory.Delete(path);

        Assert.ThrowsAny<Exception>(() => Connection(ours).ConnectSyncRoots());
    }
}
