namespace callback.ShellBoost.Core
{
    [global::System.Flags]
    public enum ShellFolderInitializationOptions
    {
        None = 0,
        AllowRenaming = 0x1,
        NoIcons = 0x2,
    }
}
