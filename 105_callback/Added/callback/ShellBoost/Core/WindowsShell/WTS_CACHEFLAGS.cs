namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum WTS_CACHEFLAGS
    {
        WTS_DEFAULT = 0,
        WTS_LOWQUALITY = 0x1,
        WTS_CACHED = 0x2,
    }
}
