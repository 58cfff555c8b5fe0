using System;

namespace CloudFileApi
{
    /// <summary>The pin, hydration and cloud file state flags of a placeholder, as Placeholder.GetPlaceholderAttributes reads them.</summary>
    [Flags]
    public enum PlaceholderAttributes
    {
        None = 0,
        Pinned = 1 << 0,
        Unpinned = 1 << 1,
        Offline = 1 << 2,
        IsDirectory = 1 << 3,
        IsPlaceholder = 1 << 4,
        IsSyncRoot = 1 << 5,
        InSync = 1 << 6,
        // Set when the placeholder's content is all on disk: a hydrated file, or a populated folder.
        FileAttributeRetrieved = 1 << 7,
        FolderAttributeRetrieved = 1 << 8,

        // The names the virtual file system's callers use for the same flags.
        Directory = IsDirectory,
        Placeholder = IsPlaceholder,
        PlaceholderMask = IsPlaceholder,
        Synced = InSync,
        FILE_ATTRIBUTE_DIRECTORY = IsDirectory,
        FILE_ATTRIBUTE_PLACEHOLDER = IsPlaceholder
    }
}
