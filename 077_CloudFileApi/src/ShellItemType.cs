namespace CloudFileApi
{
    /// <summary>Whether a shell notification is about a file or a folder.</summary>
    public enum ShellItemType
    {
        File,
        Folder
    }
}
