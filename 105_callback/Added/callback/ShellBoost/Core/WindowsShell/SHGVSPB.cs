namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum SHGVSPB
    {
        SHGVSPB_NONE = 0,
        SHGVSPB_PERUSER = 0x1,
        SHGVSPB_ALLUSERS = 0x2,
        SHGVSPB_PERFOLDER = 0x4,
        SHGVSPB_ALLFOLDERS = 0x8,
        SHGVSPB_INHERIT = 0x10,
        SHGVSPB_ROAM = 0x20,
        SHGVSPB_NOAUTODEFAULTS = unchecked((int)0x80000000),
    }
}
