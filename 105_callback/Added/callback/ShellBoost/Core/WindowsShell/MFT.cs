namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum MFT
    {
        MFT_STRING = 0,
        MFT_BITMAP = 0x4,
        MFT_MENUBARBREAK = 0x20,
        MFT_MENUBREAK = 0x40,
        MFT_OWNERDRAW = 0x100,
        MFT_RADIOCHECK = 0x200,
        MFT_SEPARATOR = 0x800,
        MFT_RIGHTORDER = 0x2000,
        MFT_RIGHTJUSTIFY = 0x4000,
    }
}
