namespace callback.ShellBoost.Core.WindowsShell
{
    public enum VPCOLORFLAGS
    {
        VPCF_TEXT = 1,
        VPCF_BACKGROUND = 2,
        VPCF_SORTCOLUMN = 3,
        VPCF_SUBTEXT = 4,
        VPCF_TEXTBACKGROUND = 5,
    }
}
