using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Melvitia.Common.Windows;
using Windows.Storage;
using Windows.Storage.Provider;
using Xunit;

namespace Melvitia.Common.Windows.Tests;

public sealed class SyncRootApiFailureTests
{
    private sealed class RootsProvider : IStorageProvider
    {
        private readonly Func<IReadOnlyList<StorageProviderSyncRootInfo>> _roots;

        public RootsProvider(Func<IReadOnlyList<StorageProviderSyncRootInfo>> roots) => _roots = roots;

        public IReadOnlyList<StorageProviderSyncRootInfo> GetCurrentSyncRoots() => _roots();

        public Task<IStorageFolder> GetFolderFromPathAsync(string path) => throw new NotSupportedException();
        public Task<IStorageFile> GetFileFromPathAsync(string path) => throw new NotSupportedException();
        public StorageProviderSyncRootInfo GetSyncRootInformationForFolder(IStorageFolder folder) => throw new NotSupportedException();
        public StorageProviderSyncRootInfo GetSyncRootInformationForId(string id) => throw new NotSupportedException();
        public void RegisterSyncRoot(StorageProviderSyncRootInfo syncRootInformation) => throw new NotSupportedException();
        public void UnregisterSyncRoot(string id) => throw new NotSupportedException();
        public Task<IDictionary<string, StorageProviderItemProperty>> GetItemPropertiesAsync(IStorageItemProperties item) => throw new NotSupportedException();
        public Task SetItemPropertiesAsync(IStorageItem item, IEnumerable<StorageProviderItemProperty> itemProperties) => throw new NotSupportedException();
    }

    [Fact]
    public void Registered_roots_are_returned()
    {
        var root = new StorageProviderSyncRootInfo { Id = "root-1" };

        var roots = SyncRootApiFailure.TryGetCurrentSyncRoots(new RootsProvider(() => new[] { root }));

        Assert.Same(root, Assert.Single(roots!));
    }

    [Fact]
    public void An_empty_list_is_not_trusted_and_gives_null()
    {
        Assert.Null(SyncRootApiFailure.TryGetCurrentSyncRoots(new RootsProvider(Array.Empty<StorageProviderSyncRootInfo>)));
    }

    [Fact]
    public void A_recoverable_failure_gives_null_and_any_other_failure_is_thrown()
    {
        Assert.Null(SyncRootApiFailure.TryGetCurrentSyncRoots(new RootsProvider(() => throw new COMException("no roots", unchecked((int)0x80070490)))));

        Assert.Throws<InvalidOperationException>(() =>
            SyncRootApiFailure.TryGetCurrentSyncRoots(new RootsProvider(() => throw new InvalidOperationException())));
    }

    [Fact]
    public void Com_argument_and_access_errors_are_recoverable()
    {
        Assert.True(SyncRootApiFailure.IsRecoverable(new COMException()));
        Assert.True(SyncRootApiFailure.IsRecoverable(new ArgumentException()));
        Assert.True(SyncRootApiFailure.IsRecoverable(new UnauthorizedAccessException()));
        Assert.False(SyncRootApiFailure.IsRecoverable(new NullReferenceException()));
    }
}
