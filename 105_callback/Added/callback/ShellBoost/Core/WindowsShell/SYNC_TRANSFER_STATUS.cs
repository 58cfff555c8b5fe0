namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum SYNC_TRANSFER_STATUS
    {
        STS_NONE = 0,
        STS_NEEDSUPLOAD = 0x1,
        STS_NEEDSDOWNLOAD = 0x2,
        STS_TRANSFERRING = 0x4,
        STS_PAUSED = 0x8,
        STS_HASERROR = 0x10,
        STS_FETCHING_METADATA = 0x20,
        STS_USER_REQUESTED_REFRESH = 0x40,
        STS_HASWARNING = 0x80,
        STS_EXCLUDED = 0x100,
        STS_INCOMPLETE = 0x200,
        STS_PLACEHOLDER_IFEMPTY = 0x400,
    }
}
