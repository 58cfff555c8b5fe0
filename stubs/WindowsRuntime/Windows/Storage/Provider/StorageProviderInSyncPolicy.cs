// Stand-in for Windows.Storage.Provider.StorageProviderInSyncPolicy of the Windows Runtime.
using System;

namespace Windows.Storage.Provider;

[Flags]
public enum StorageProviderInSyncPolicy : uint
{
    Default = 0,
    FileCreationTime = 1,
    FileReadOnlyAttribute = 2,
    FileHiddenAttribute = 4,
    FileSystemAttribute = 8,
    DirectoryCreationTime = 16,
    DirectoryReadOnlyAttribute = 32,
    DirectoryHiddenAttribute = 64,
    DirectorySystemAttribute = 128,
    FileLastWriteTime = 256,
    DirectoryLastWriteTime = 512,
    PreserveInsyncForSyncEngine = 2147483648
}
