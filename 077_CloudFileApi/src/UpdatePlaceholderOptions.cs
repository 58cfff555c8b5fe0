using System;

namespace CloudFileApi
{
    /// <summary>What changed when a placeholder is updated and how the update is made.</summary>
    [Flags]
    public enum UpdatePlaceholderOptions
    {
        None = 0,
        ContentChanged = 1 << 0,
        SkipRehydrate = 1 << 1,
        SyncCheck = 1 << 2,
        LastWriteTime = 1 << 3,
        Blob = 1 << 4,
        IdentityChanged = 1 << 5,
        DehydratePlaceholder = 1 << 6,
        BlockUntilOplockComplete = 1 << 7
    }
}
