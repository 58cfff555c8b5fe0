namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum URI_CREATE_FLAGS
    {
        Uri_CREATE_NONE = 0,
    }
}
