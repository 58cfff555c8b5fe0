namespace callback.ShellBoost.Core.Utilities
{
    [global::System.Flags]
    public enum Win32FindDataEnumerateOptions
    {
        None = 0,
        Recursive = 0x1,
    }
}
