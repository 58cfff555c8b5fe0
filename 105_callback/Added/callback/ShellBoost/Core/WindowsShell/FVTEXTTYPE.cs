namespace callback.ShellBoost.Core.WindowsShell
{
    public enum FVTEXTTYPE
    {
        FVST_EMPTYTEXT = 0,
    }
}
