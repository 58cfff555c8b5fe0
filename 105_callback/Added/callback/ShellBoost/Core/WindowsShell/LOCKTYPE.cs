namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum LOCKTYPE
    {
        LOCK_WRITE = 1,
        LOCK_EXCLUSIVE = 2,
        LOCK_ONLYONCE = 4,
    }
}
