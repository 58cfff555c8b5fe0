namespace callback.ShellBoost.Core.Utilities
{
    [global::System.Flags]
    public enum FileSystemEntryEnumerationOptions
    {
        None = 0,
        BreadthFirst = 0x1,
    }
}
