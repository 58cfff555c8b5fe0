namespace callback.ShellBoost.Core.WindowsShell
{
    public enum SORTDIRECTION
    {
        SORT_DESCENDING = -1,
        SORT_ASCENDING = 1,
    }
}
