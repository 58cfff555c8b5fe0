namespace callback.ShellBoost.Core.WindowsShell
{
    public enum PLACEHOLDER_SAVE_OPTION
    {
        PSO_DEFAULT = 0,
    }
}
