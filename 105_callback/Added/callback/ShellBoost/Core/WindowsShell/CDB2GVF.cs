namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum CDB2GVF
    {
        CDB2GVF_SHOWALLFILES = 0x1,
        CDB2GVF_ISFILESAVE = 0x2,
        CDB2GVF_ALLOWPREVIEWPANE = 0x4,
        CDB2GVF_NOSELECTVERB = 0x8,
        CDB2GVF_NOINCLUDEITEM = 0x10,
        CDB2GVF_ISFOLDERPICKER = 0x20,
        CDB2GVF_ADDSHIELD = 0x40,
    }
}
