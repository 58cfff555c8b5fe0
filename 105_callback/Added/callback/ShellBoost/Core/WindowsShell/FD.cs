namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum FD
    {
        FD_CLSID = 0x1,
        FD_SIZEPOINT = 0x2,
        FD_ATTRIBUTES = 0x4,
        FD_CREATETIME = 0x8,
        FD_ACCESSTIME = 0x10,
        FD_WRITESTIME = 0x20,
        FD_FILESIZE = 0x40,
        FD_PROGRESSUI = 0x4000,
        FD_LINKUI = 0x8000,
        FD_UNICODE = unchecked((int)0x80000000),
    }
}
