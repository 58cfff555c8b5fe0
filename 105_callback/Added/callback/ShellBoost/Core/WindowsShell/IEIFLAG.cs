namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum IEIFLAG
    {
        IEIFLAG_ASYNC = 0x1,
        IEIFLAG_CACHE = 0x2,
        IEIFLAG_ASPECT = 0x4,
        IEIFLAG_OFFLINE = 0x8,
        IEIFLAG_GLEAM = 0x10,
        IEIFLAG_SCREEN = 0x20,
        IEIFLAG_ORIGSIZE = 0x40,
        IEIFLAG_NOSTAMP = 0x80,
        IEIFLAG_NOBORDER = 0x100,
        IEIFLAG_QUALITY = 0x200,
        IEIFLAG_REFRESH = 0x400,
    }
}
