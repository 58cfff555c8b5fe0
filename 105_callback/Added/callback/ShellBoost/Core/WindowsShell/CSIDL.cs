namespace callback.ShellBoost.Core.WindowsShell
{
    public enum CSIDL
    {
        CSIDL_DESKTOP = 0,
    }
}
