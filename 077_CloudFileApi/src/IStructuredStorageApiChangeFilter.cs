namespace CloudFileApi
{
    /// <summary>Tells whether a change made through the structured storage API should not be synced.</summary>
    public interface IStructuredStorageApiChangeFilter
    {
        bool ShouldAvoidSync(string filePath);

        bool ShouldAvoidSync(IModifiedFileSystemNotification modified);
    }
}
