// Stand-in for Windows.Storage.Provider.StorageProviderHardlinkPolicy of the Windows Runtime.
using System;

namespace Windows.Storage.Provider;

[Flags]
public enum StorageProviderHardlinkPolicy : uint
{
    None = 0,
    Allowed = 1
}
