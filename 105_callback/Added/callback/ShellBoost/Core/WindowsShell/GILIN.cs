namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum GILIN
    {
        GIL_NONE = 0,
        GIL_OPENICON = 0x1,
        GIL_FORSHELL = 0x2,
        GIL_ASYNC = 0x20,
        GIL_DEFAULTICON = 0x40,
        GIL_FORSHORTCUT = 0x80,
        GIL_CHECKSHIELD = 0x200,
    }
}
