namespace CloudFileApi
{
    /// <summary>How a file's size on disk compares with what the sync trees track for it.</summary>
    public enum TrackedSizeMatchResult
    {
        NoTrackedEntry,
        Match,
        SizeMismatch
    }
}
