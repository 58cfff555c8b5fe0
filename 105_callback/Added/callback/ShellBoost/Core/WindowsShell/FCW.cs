namespace callback.ShellBoost.Core.WindowsShell
{
    public enum FCW
    {
        FCW_STATUS = 1,
        FCW_TOOLBAR = 2,
        FCW_TREE = 3,
        FCW_INTERNETBAR = 6,
        FCW_PROGRESS = 8,
    }
}
