namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum MFS
    {
        MFS_ENABLED = 0,
        MFS_UNCHECKED = 0,
        MFS_UNHILITE = 0,
        MFS_GRAYED = 0x3,
        MFS_DISABLED = 0x3,
        MFS_CHECKED = 0x8,
        MFS_HILITE = 0x80,
        MFS_DEFAULT = 0x1000,
    }
}
