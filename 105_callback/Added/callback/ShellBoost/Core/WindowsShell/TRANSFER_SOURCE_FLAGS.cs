namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum TRANSFER_SOURCE_FLAGS
    {
        TSF_NORMAL = 0,
        TSF_FAIL_EXIST = 0,
        TSF_RENAME_EXIST = 0x1,
        TSF_OVERWRITE_EXIST = 0x2,
        TSF_ALLOW_DECRYPTION = 0x4,
        TSF_NO_SECURITY = 0x8,
        TSF_COPY_CREATION_TIME = 0x10,
        TSF_COPY_WRITE_TIME = 0x20,
        TSF_USE_FULL_ACCESS = 0x40,
        TSF_DELETE_RECYCLE_IF_POSSIBLE = 0x80,
        TSF_COPY_HARD_LINK = 0x100,
        TSF_COPY_LOCALIZED_NAME = 0x200,
        TSF_MOVE_AS_COPY_DELETE = 0x400,
        TSF_SUSPEND_SHELLEVENTS = 0x800,
    }
}
