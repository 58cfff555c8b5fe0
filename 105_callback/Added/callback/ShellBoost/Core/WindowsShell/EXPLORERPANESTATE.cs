namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum EXPLORERPANESTATE
    {
        EPS_DONTCARE = 0,
        EPS_DEFAULT_ON = 0x1,
        EPS_DEFAULT_OFF = 0x2,
        EPS_STATEMASK = 0xFFFF,
        EPS_INITIALSTATE = 0x10000,
        EPS_FORCE = 0x20000,
    }
}
