namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum OLECMDF
    {
        OLECMDF_SUPPORTED = 0x1,
        OLECMDF_ENABLED = 0x2,
        OLECMDF_LATCHED = 0x4,
        OLECMDF_NINCHED = 0x8,
        OLECMDF_INVISIBLE = 0x10,
        OLECMDF_DEFHIDEONCTXTMENU = 0x20,
        OLECMDF_NOTSUPPORTED = 0,
    }
}
