namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum OFASI
    {
        OFASI_NONE = 0,
        OFASI_EDIT = 1,
        OFASI_OPENDESKTOP = 2,
        OFASI_OPENFOLDER = 4,
        __OPENMULTITAB = 0x10,
    }
}
