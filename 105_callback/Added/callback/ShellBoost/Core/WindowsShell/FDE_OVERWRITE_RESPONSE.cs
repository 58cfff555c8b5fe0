namespace callback.ShellBoost.Core.WindowsShell
{
    public enum FDE_OVERWRITE_RESPONSE
    {
        FDEOR_DEFAULT = 0,
        FDEOR_ACCEPT = 1,
        FDEOR_REFUSE = 2,
    }
}
