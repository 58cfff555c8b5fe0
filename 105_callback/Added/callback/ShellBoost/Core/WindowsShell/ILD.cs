namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum ILD
    {
        ILD_NORMAL = 0,
        ILD_TRANSPARENT = 0x1,
        ILD_MASK = 0x10,
        ILD_IMAGE = 0x20,
    }
}
