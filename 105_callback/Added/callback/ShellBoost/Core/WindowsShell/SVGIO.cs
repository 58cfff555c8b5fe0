namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum SVGIO
    {
        SVGIO_BACKGROUND = 0,
        SVGIO_SELECTION = 0x1,
        SVGIO_ALLVIEW = 0x2,
        SVGIO_CHECKED = 0x3,
        SVGIO_TYPE_MASK = 0xF,
        SVGIO_FLAG_VIEWORDER = unchecked((int)0x80000000),
        FLAG_VIEWORDER = unchecked((int)0x80000000),
    }
}
