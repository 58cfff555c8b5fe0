namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum BuildMenuOptions
    {
        None = 0,
        IncludeBitmaps = 0x1,
        DontIncludeTopMenuItem = 0x2,
        ThrowOnWM_INITMENUPOPUPFailures = 0x4,
    }
}
