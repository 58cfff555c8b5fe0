namespace CloudFileApi
{
    /// <summary>How a file's timestamp on disk compares with what the sync trees track for it.</summary>
    public enum TrackedTimestampMatchResult
    {
        NoTrackedEntry,
        Match,
        TimestampMismatch
    }
}
