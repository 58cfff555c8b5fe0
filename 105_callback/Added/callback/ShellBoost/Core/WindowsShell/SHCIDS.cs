namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum SHCIDS
    {
        SHCIDS_NONE = 0,
        SHCIDS_COLUMNMASK = 0xFFFF,
        SHCIDS_ALLFIELDS = unchecked((int)0x80000000),
        SHCIDS_CANONICALONLY = 0x10000000,
    }
}
