namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum STGM
    {
        STGM_READ = 0,
        STGM_DIRECT = 0,
        STGM_WRITE = 0x1,
        STGM_READWRITE = 0x2,
        STGM_SHARE_EXCLUSIVE = 0x10,
        STGM_SHARE_DENY_WRITE = 0x20,
        STGM_SHARE_DENY_READ = 0x30,
        STGM_SHARE_DENY_NONE = 0x40,
        STGM_CREATE = 0x1000,
    }
}
