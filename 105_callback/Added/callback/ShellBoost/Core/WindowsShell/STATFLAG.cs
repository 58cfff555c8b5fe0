namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum STATFLAG
    {
        STATFLAG_DEFAULT = 0,
        STATFLAG_NONAME = 1,
        STATFLAG_NOOPEN = 2,
    }
}
