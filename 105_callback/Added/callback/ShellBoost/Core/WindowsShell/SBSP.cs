namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum SBSP
    {
        SBSP_DEFAULT = 0,
        SBSP_SAMEBROWSER = 0x1,
        SBSP_NEWBROWSER = 0x2,
        SBSP_DEFBROWSER = 0,
    }
}
