namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum NMCSAEI_FLAGS
    {
        NMCSAEI_SELECT = 0,
        NMCSAEI_EDIT = 1,
    }
}
