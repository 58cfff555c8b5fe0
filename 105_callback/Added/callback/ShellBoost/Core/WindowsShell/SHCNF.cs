namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum SHCNF
    {
        SHCNF_IDLIST = 0,
        SHCNF_PATHA = 1,
        SHCNF_PRINTERA = 2,
        SHCNF_DWORD = 3,
        SHCNF_PATHW = 5,
        SHCNF_PRINTERW = 6,
        SHCNF_TYPE = 0xFF,
        SHCNF_FLUSH = 0x1000,
        SHCNF_FLUSHNOWAIT = 0x3000,
        SHCNF_NOTIFYRECURSIVE = 0x10000,
    }
}
