// Stand-in for Windows.Storage.Provider.StorageProviderHydrationPolicyModifier of the Windows Runtime.
using System;

namespace Windows.Storage.Provider;

[Flags]
public enum StorageProviderHydrationPolicyModifier : uint
{
    None = 0,
    ValidationRequired = 1,
    StreamingAllowed = 2,
    AutoDehydrationAllowed = 4,
    AllowFullRestartHydration = 8
}
