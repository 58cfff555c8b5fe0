namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum PERCEIVEDFLAG
    {
        PERCEIVEDFLAG_UNDEFINED = 0,
        PERCEIVEDFLAG_SOFTCODED = 0x1,
        PERCEIVEDFLAG_HARDCODED = 0x2,
        PERCEIVEDFLAG_NATIVESUPPORT = 0x4,
        PERCEIVEDFLAG_GDIPLUS = 0x10,
        PERCEIVEDFLAG_WMSDK = 0x20,
        PERCEIVEDFLAG_ZIPFOLDER = 0x40,
    }
}
