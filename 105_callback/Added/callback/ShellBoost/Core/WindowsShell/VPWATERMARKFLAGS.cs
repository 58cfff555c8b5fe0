namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum VPWATERMARKFLAGS
    {
        VPWF_DEFAULT = 0,
        VPWF_ALPHABLEND = 0x1,
    }
}
